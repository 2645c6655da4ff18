/*
 * Lets an object state which cast kinds it supports and produce the converted value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUCastable {

		Boolean IsCastable(UCastType castType);

		USv CastTo(UCastType castType);
	}
}
