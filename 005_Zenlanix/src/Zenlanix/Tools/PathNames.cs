namespace Zenlanix.Tools
{
	/// <summary>
	/// Resource path prefixes built at compile time from the shared root.
	/// </summary>
	public static class PathNames
	{
		const string zenlanixPath = "Zenlanix/";

		/// <summary>
		/// ReportsPath is "Zenlanix/Reports/" and ReportsModulesPath is
		/// "Zenlanix/Reports/Modules/".
		/// </summary>
		public const string ReportsPath = zenlanixPath + "Reports/";
		public const string ReportsModulesPath = ReportsPath + "Modules/";

		public const string WorkflowsPath = zenlanixPath + "Workflows/";
		/// <summary>
		/// WorkflowsGapPath is "Zenlanix/Workflows/Gap/"; every constant ends with a slash so that
		/// names can be appended directly.
		/// </summary>
		public const string WorkflowsGapPath = WorkflowsPath + "Gap/";

		/// <summary>
		/// The constant name differs from the folder it points to, "Zenlanix/UnitDisplay/".
		/// </summary>
		public const string ViewFactoryPath = zenlanixPath + "UnitDisplay/";

		public const string SavingPath = zenlanixPath + "Saving/";
	}
}
