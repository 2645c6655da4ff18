/*
 * Generator contract: read the current value, check validity, rewind, advance, finish, read the
 * return value and set a timeout.
 */
using Sputnik.LEngine;
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUGenerator {
		Boolean IsGenerator();

		USv GeneratorCurrentValue();

		Boolean GeneratorIsValid();

		Boolean GeneratorRewind();

		USv GeneratorNext();

		void GeneratorFinish();

		USv GeneratorGetReturn();

		void GeneratorSetTimeout();
	}
}
