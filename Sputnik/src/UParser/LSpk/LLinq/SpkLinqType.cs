/*
 * Query operations: tests, filters, concatenation, first and last, typed sums, and Obtain.
 */
namespace Sputnik.UParser.LSpk.LLinq {
	public enum SpkLinqType {
		Any,
		All,
		Where,
		WhereNot,
		Concat,
		First,
		Last,
		SumDouble,
		SumInt,
		SumUInt,
		Obtain
	}
}
