/*
 * Implements ITagsExporter with the NativeFilePicker and NativeShare plugins. Import lets the user
 * pick a CSV file and reports its path. Export hands an already written file to the native share
 * sheet.
 */
using System;
using UnityEngine;

namespace Zenlanix.Tags
{
    public class TagsExporterIOS : ITagsExporter
    {
        public void OnImport(Action<bool, string> result)
        {
            // When permission is denied, the method reports false to result and returns.
            if (NativeFilePicker.CheckPermission() == NativeFilePicker.Permission.Denied)
            {
                OnDeniedPermission();
                result?.Invoke(false, null);
                return;
            }
            
            var allowedFileTypes = NativeFilePicker.ConvertExtensionToFileType("csv");
            // PickFile passes null when nothing is picked, which is reported as false so the
            // caller restores its buttons.
            NativeFilePicker.PickFile((path) =>
            {
                if (path != null)
                {
                    result?.Invoke(true, path);
                }
                else
                {
                    result?.Invoke(false, null);
                }
            }, new string[] { allowedFileTypes } );
        }

        public void OnExport(string exportFilePath, Action<NativeShare.ShareResult> result)
        {
            new NativeShare()
                .AddFile(exportFilePath)
                .SetCallback((res, shareTarget) => result?.Invoke(res))
                .Share();
        }

        void OnDeniedPermission()
        {

        }

        void OnExportExeption()
        {

        }
    }
}
