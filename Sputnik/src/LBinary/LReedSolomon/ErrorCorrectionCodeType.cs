/*
 * Names the barcode formats for Reed-Solomon error correction: QR Code or Data Matrix.
 */
namespace Sputnik.LBinary.LReedSolomon {
	public enum ErrorCorrectionCodeType {
		QRCode,
		DataMatrix
	}
}
