#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LBinary;
using Sputnik.LUtils;

#endregion

namespace Sputnik.LEngine {
	public class USvPrinter : IDisposable {
		public StringWriter Output;
		public int PrintIndentationLevel;
		public string NewLine;
		public string Indent;

		/// <summary>
		/// Arrays and class ids currently being printed. An entry is added on entry and removed on
		/// exit, so only cycles on the current path are flagged and a value that is shared but not
		/// cyclic is printed in full each time.
		/// </summary>
		private readonly Dictionary<UAv, bool> _visitedArrays;
		private readonly Dictionary<ulong, bool> _visitedClasses;

		public USvPrinter(string newLine = "\n", string indent = "  ") {
			_visitedArrays  = new Dictionary<UAv, bool>();
			_visitedClasses = new Dictionary<ulong, bool>();
			Output          = new StringWriter();
			NewLine         = newLine;
			Indent = indent;
			IsDisposed      = false;
		}

		/// <summary>
		///   Checks if this resource is disposed or still usable.
		/// </summary>
		/// <returns>True if this resource is disposed, False if not.</returns>
		public bool IsDisposed { get; set; }

		/// <summary>
		///   Disposes this resource.
		/// </summary>
		public void Dispose() {
			if (IsDisposed) {
				return;
			}

			IsDisposed = true;
			// Only the array set is cleared here; the class-id set is reset by Init.
			Output.Dispose();
			_visitedArrays.Clear();
		}

		/// <summary>
		///   Initiates this instance of the printer. This resets the entire stack,
		///   output and visited cache. In case you call Print or Dump without calling Init
		///   a new one will be called by default.
		/// </summary>
		public void Init() {
			_visitedArrays.Clear();
			_visitedClasses.Clear();
			// The old writer is disposed before being replaced, so any reference to the old Output
			// taken earlier becomes unusable.
			Output.Dispose();
			Output = new StringWriter();
		}

		/// <summary>
		///   Prints the current indentation level onto the output.
		/// </summary>
		public void PrintIndentation() {
			for (var i = 0; i < this.PrintIndentationLevel; ++i) {
				Output.Write(Indent);
			}
		}

		/// <summary>
		///   Prints a more user powered variant of the input expression.
		///   Similiar to dump except the printout looks more cleaner and does
		///   not share much technical information.
		/// </summary>
		/// <returns>The internal contents of the printer.</returns>
		public string Print(USv expression) {
			// Output accumulates across calls; the whole buffer is returned, not just this
			// expression's text. Call Init between unrelated prints.
			this.PrintVariable(expression);
			return Output.ToString();
		}

		/// <summary>
		///   Prints a more user powered variant of the input variable.
		/// </summary>
		private void PrintVariable(USv expression) {
			switch (expression.Type) {
				default:
					break;
				case USvType.Null:
					Output.Write(NewLine);
					break;
				case USvType.Bool:
					Output.Write("{0}", expression.ToBool() ? "true" : "false");
					Output.Write(NewLine);
					break;
				case USvType.Char:
					Output.Write("{0}", expression.ToChar());
					Output.Write(NewLine);
					break;
				case USvType.Int64:
					Output.Write("{0}", expression.ToInt64());
					Output.Write(NewLine);
					break;
				case USvType.UInt64:
					Output.Write("{0}", expression.ToUInt64());
					Output.Write(NewLine);
					break;
				case USvType.Float:
					Output.Write("{0:G}", expression.ToFloat());
					Output.Write(NewLine);
					break;
				case USvType.Double:
					Output.Write("{0:G}", expression.ToDouble());
					Output.Write(NewLine);
					break;
				case USvType.IntPtr:
					Output.Write("{0}", expression.ToIntPtr());
					Output.Write(NewLine);
					break;
				case USvType.UIntPtr:
					// UIntPtr values are read through ToIntPtr here, as in the dump.
					Output.Write("{0}", expression.ToIntPtr());
					Output.Write(NewLine);
					break;
				case USvType.String:
					Output.Write("{0}", expression.ToString());
					Output.Write(NewLine);
					break;
				case USvType.Array:
					var a = expression.GetArray();
					this.PrintArray(a);
					break;
				case USvType.Binary:
					this.PrintBinary(expression.ToBinary());
					break;
				case USvType.Object: {
					if (expression.GetObject<IUClass>() is IUClass c && c.IsClass()) {
						this.PrintClass(c);
						return;
					}
					// After a custom print handler runs, execution continues, so the generic ref
					// and obj lines below are also written.
					if (expression.GetObject<IUHandlesSvPrint>() is IUHandlesSvPrint h && h.HandlesSvPrint()) {
						h.HandleSvPrint(this);
					}
					if (expression.GetObject<USv>() is USv) {
						this.Output.Write("{ref}");
						this.Output.Write(this.NewLine);
					}
					var refObj = expression.GetObject().Object();
					if (refObj != null) {
						Output.Write("{{obj;{0}}}", refObj.GetType().Name);
						Output.Write(NewLine);
					} else {
						Output.Write("{null}");
						Output.Write(NewLine);
					}
				} break;
			}
		}

		/// <summary>
		///   Prints the contents of an instance of a USvClass to output.
		/// </summary>
		/// <param name="expression">The class to be printed.</param>
		public void PrintClass(IUClass expression) {
			var empty     = "Class";
			var classname = expression.GetClassName()+" "+empty;
			// Class recursion is detected by class id, so two instances that share an id would be
			// treated as the same visit.
			if (this._visitedClasses.ContainsKey(expression.GetClassId())) {
				this.Output.Write(classname+" [recursion]");
				this.Output.Write(this.NewLine);
				return;
			}
			
			this.Output.Write(classname);
			this.Output.Write(this.NewLine);
			this.PrintIndentation();
			this.Output.Write('(');
			this.Output.Write(this.NewLine);
			this.PrintIndentationLevel += 2;

			// The id is marked only after the header is written and removed after the members, so
			// only re-entry from inside this class's own members counts as recursion.
			this._visitedClasses.Add(expression.GetClassId(), true);
			var c = expression.GetStack().GetLocals();
			// The "@this" local is skipped so the instance does not list itself as a member.
			foreach (var pair in c.GetHash().Where(pair => pair.Key != "@this")) {
				PrintIndentation();
				Output.Write("[{0}] => ", pair.Key);
				// Members go through the public Print, which returns the whole buffer; that return
				// value is discarded here.
				Print(pair.Value);
			}
			this._visitedClasses.Remove(expression.GetClassId());
			this.PrintIndentationLevel -= 2;
			this.PrintIndentation();
			this.Output.Write(')');
			this.Output.Write(this.NewLine);
		}

		/// <summary>
		///   Prints an array to output.
		/// </summary>
		/// <param name="expression">The expression containing the array.</param>
		public void PrintArray(UAv expression) {
			if (this._visitedArrays.ContainsKey(expression)) {
				Output.Write("Array");
				Output.Write(this.NewLine);
				// The recursion marker ends without a newline; the shared newline after the
				// if/else terminates it.
				Output.Write(" *RECURSION*");
				return;
			} else {
				this._visitedArrays.Add(expression, true);
				Output.Write("Array");
				Output.Write(this.NewLine);
				PrintIndentation();
				this.Output.Write('(');
				this.Output.Write(this.NewLine);
				this.PrintIndentationLevel += 2;
				foreach (var pair in expression.GetHash()) {
					PrintIndentation();
					// Indentation is raised during each value so nested arrays and classes indent
					// deeper than their keys.
					PrintIndentationLevel += 2;
					Output.Write("[{0}] => ", pair.Key);
					this.Print(pair.Value);
					PrintIndentationLevel -= 2;
				}
				this.PrintIndentationLevel -= 2;
				PrintIndentation();
				Output.Write(')');
				this._visitedArrays.Remove(expression);
			}
			Output.Write(this.NewLine);
		}

		/// <summary>
		///   Prints a serialized UByteString to output.
		/// </summary>
		/// <param name="expression">The expression to be printed.</param>
		public void PrintBinary(UByteString expression) {
			Output.Write("Binary");
			Output.Write(this.NewLine);
			PrintIndentation();
			this.Output.Write('(');
			this.Output.Write(this.NewLine);
			this.PrintIndentationLevel += 2;
			var temp = expression.Data;
			for (var i = 0; i < temp.Length; ++i) {
				var c = temp[i];
				PrintIndentation();
				PrintIndentationLevel += 2;
				Output.Write("[{0}] => ", i);
				Output.Write("0x{0} [{1}]", UHexUtils.ConvHex(c, 2), c);
				Output.Write(this.NewLine);
				PrintIndentationLevel -= 2;
			}
			this.PrintIndentationLevel -= 2;
			this.PrintIndentation();
			Output.Write(')');
			Output.Write(this.NewLine);
		}

		/// <summary>
		///   Dumps the input expression to output and returns the printout.
		///   Dump is a powerful tool in DebugInspecting the exact contents of a
		///   variable or useful for situations where you want to see exactly what the
		///   variable is.
		/// </summary>
		/// <returns>The internal contents of the printer.</returns>
		public string Dump(USv expression) {
			this.DumpVariable(expression);
			return Output.ToString();
		}

		/// <summary>
		///   Dumps the contents of a variable to output for debug inspecting.
		/// </summary>
		/// <param name="expression">The printout to be dumped.</param>
		private void DumpVariable(USv expression) {
			switch (expression.Type) {
				default:
					break;
				case USvType.Null:
					Output.Write("NULL");
					Output.Write(this.NewLine);
					break;
				case USvType.Bool:
					Output.Write("bool({0})", expression.ToBool() ? "true" : "false");
					Output.Write(this.NewLine);
					break;
				case USvType.Char:
					Output.Write("char'{0}'", expression.ToChar());
					Output.Write(this.NewLine);
					break;
				case USvType.Int64:
					Output.Write("int64({0})", expression.ToInt64());
					Output.Write(this.NewLine);
					break;
				case USvType.UInt64:
					Output.Write("uint64({0})", expression.ToUInt64());
					Output.Write(this.NewLine);
					break;
				case USvType.Float:
					Output.Write("float({0:G})", expression.ToFloat());
					Output.Write(this.NewLine);
					break;
				case USvType.Double:
					Output.Write("double({0:G})", expression.ToDouble());
					Output.Write(this.NewLine);
					break;
				case USvType.IntPtr:
					Output.Write("intptr({0})", expression.ToIntPtr());
					Output.Write(this.NewLine);
					break;
				case USvType.UIntPtr:
					Output.Write("uintptr({0})", expression.ToIntPtr());
					Output.Write(this.NewLine);
					break;
				case USvType.String: {
						var str = expression.ToString();
						Output.Write("string({0}) \"{1}\"", str.Length, str);
						Output.Write(this.NewLine);
					} break;
				case USvType.Array:
					var a = expression.GetArray();
					this.DumpArray(a);
					break;
				case USvType.Binary:
					this.DumpBinary(expression.ToBinary());
					break;
				case USvType.Object: {
					if (expression.GetObject<IUClass>() is IUClass c && c.IsClass()) {
						this.DumpClass(c);
						return;
					}
					if (expression.GetObject<IUHandlesSvPrintDump>() is IUHandlesSvPrintDump h && h.HandlesSvPrintDump()) {
						h.HandleSvPrintDump(this);
						this.Output.Write(this.NewLine);
						return;
					}
					if (expression.GetObject<USv>() is USv) {
						this.Output.Write("{ref}");
						this.Output.Write(this.NewLine);
					}
					var refObj = expression.GetObject().Object();
					if (refObj != null) {
						Output.Write("{{obj;{0}}}", refObj.GetType().Name);
						Output.Write(NewLine);
					} else {
						Output.Write("{null}");
						Output.Write(NewLine);
					}
				} break;
			}
		}

		/// <summary>
		///   Dumps the contents of an instance of a USvClass to output.
		/// </summary>
		/// <param name="expression">The class to be dumped.</param>
		public void DumpClass(IUClass expression) {
			var c = expression.GetStack().GetLocals();
			var t = c.GetHash().Count(pair => pair.Key  != "@this");
			// The header shows the class id and the member count excluding "@this". For example,
			// id 7 with three members gives "#7 (3)".
			var empty     = "#" + expression.GetClassId() + " (" + t + ")";
			var classname = $"class({expression.GetClassName()}){empty}";
			if (this._visitedClasses.ContainsKey(expression.GetClassId())) {
				this.Output.Write(classname+" [recursion]");
				this.Output.Write(this.NewLine);
				return;
			}
			this.Output.Write(classname);
			this.Output.Write(" {");
			this.Output.Write(this.NewLine);
			this.PrintIndentationLevel++;
			// Same path-only recursion marking as PrintClass: added before the members, removed
			// after.
			this._visitedClasses.Add(expression.GetClassId(), true);
			foreach (var pair in c.GetHash().Where(pair => pair.Key != "@this")) {
				PrintIndentation();
				// WriteLine uses the writer's own newline, not NewLine, so a custom NewLine is not
				// applied to this line.
				Output.WriteLine("[\"{0}\"]=>", pair.Key);
				PrintIndentation();
				this.Dump(pair.Value);
			}
			this._visitedClasses.Remove(expression.GetClassId());
			this.PrintIndentationLevel--;
			this.PrintIndentation();
			this.Output.Write("}");
			Output.Write(this.NewLine);
		}

		/// <summary>
		///   Dumps an array variable to output.
		/// </summary>
		/// <param name="expression">The expression containing the array variable.</param>
		public void DumpArray(UAv expression) {
			var count = expression.Count;
			if (this._visitedArrays.ContainsKey(expression)) {
				Output.Write("array");
				// The count is still shown for a recursive array, but its elements are not visited
				// again.
				Output.Write("({0}) *RECURSION*", count);
			} else {
				this._visitedArrays.Add(expression, true);
				Output.Write("array");
				Output.Write("({0}) {{", count);
				Output.Write(this.NewLine);
				this.PrintIndentationLevel++;
				foreach (var pair in expression.GetHash()) {
					PrintIndentation();
					// Keys that pass the digit check print bare; all other keys are quoted.
					Output.Write(UStringUtils.IsDigit(pair.Key) ? "[{0}]=>" : "[\"{0}\"]=>", pair.Key);
					Output.Write(this.NewLine);
					PrintIndentation();
					this.DumpVariable(pair.Value);
				}
				this.PrintIndentationLevel--;
				PrintIndentation();
				Output.Write('}');
				this._visitedArrays.Remove(expression);
			}
			Output.Write(this.NewLine);
		}

		/// <summary>
		///   Dumps a serialized UByteString to output.
		/// </summary>
		/// <param name="expression">The expression to be dumped.</param>
		public void DumpBinary(UByteString expression) {
			var count = expression.Length;
			Output.Write("binary");
			Output.Write("({0}) {{", count);
			Output.Write(NewLine);
			this.PrintIndentationLevel++;
			var temp = expression.Data;
			for (var i = 0; i < temp.Length; ++i) {
				var c = temp[i];
				PrintIndentation();
				Output.Write("[{0}]=>", i);
				Output.Write(this.NewLine);
				PrintIndentation();
				Output.Write("byte(0x{0} [{1}])", UHexUtils.ConvHex(c, 2), c);
				Output.Write(this.NewLine);
			}
			this.PrintIndentationLevel--;
			this.PrintIndentation();
			Output.Write('}');
			Output.Write(this.NewLine);
		}
	}
}
