/*
 * ITagsExporter imports through a bool-and-string callback and exports to a path with a share
 * result; TagImportDataRow holds one tag.
 */
using NativeShare;
using System;

namespace Zenlanix.Tags
{
    public interface ITagsExporter
    {
        void OnImport(Action<bool, string> result);
        void OnExport(string exportFilePath, Action<ShareResult> result);
	}

	public struct TagImportDataRow
	{
		public string GroupName;
		public string TagName;
		public bool Favorite;
		public int UsedTimes;
	}
}
