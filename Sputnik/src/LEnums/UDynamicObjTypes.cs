/*
 * Tells an ordinary dynamic object apart from one that stands for a type or a static type.
 */
using System;

namespace Sputnik.LEnums {
	public enum UDynamicObjTypes {
		Normal,
		Type,
		StaticType
	}
}
