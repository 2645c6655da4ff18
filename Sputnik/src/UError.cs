/*
 * Error categories, from general and user-raised kinds through parse and core ones to specific
 * failures such as missing functions.
 */
using System;
using System.Runtime.CompilerServices;

namespace Sputnik {
	public enum UError {
		None,
		Error,
		Warning,
		Exception,
		UserError,
		UserWarning,
		UserException,
		UserAssert,
		ParseError,
		CoreError,
		CoreWarning,
		Die,
		ObjectNull,
		ClassNotDefined,
		InvalidFunctionArgs,
		FunctionAlreadyExists,
		FunctionNotFound,
		FunctionWrongParamCount,
		FunctionWrongParamType,
		Throw,
		ThrowInvalid,
		IllegalAction
	}
}
