/*
 * Lists date and time fields, from milliseconds up to a daylight-saving flag, by which a value can
 * be picked.
 */
using Sputnik.LString;

namespace Sputnik.LDateTime {
	public enum UFormatTimeRetType {
		MSec,
		Sec,
		Min,
		Hour,
		Day,
		Month,
		Year,
		WDay,
		YDay,
		IsDst
	}
}
