using GOLDBuilder.LEnums;
using System;

namespace GOLDBuilder.LClasses {
	/// <summary>
	/// One entry of the build log: its severity, the step that wrote it, a short title and the
	/// details (symbols, rules, line numbers).
	/// </summary>
	public class SysLogItem {
		public SysLogItem(SysLogAlert alert, SysLogSection section, String title, String description) {
			Alert = alert;
			Section = section;
			Title = title ?? String.Empty;
			Description = description ?? String.Empty;
		}

		public SysLogAlert Alert { get; }

		public SysLogSection Section { get; }

		public String Title { get; }

		public String Description { get; }

		public override String ToString() {
			return Alert + ": " + Title + (Description.Length > 0 ? " - " + Description : "");
		}
	}
}
