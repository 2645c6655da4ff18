/*
 * States whether one thing is disjoint from, contains, or intersects another.
 */
namespace Sputnik.LEnums {
	public enum UContainmentType {
		Disjoint,
		Contains,
		Intersects
	}
}
