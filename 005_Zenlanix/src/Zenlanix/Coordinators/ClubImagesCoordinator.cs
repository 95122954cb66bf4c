/*
 * Reads a table of club ids and image URLs from an Excel workbook in the persistent data folder,
 * downloads each listed image not yet on disk, and saves it as <id>.png. The result goes out
 * through OnImageDownloadCompleteObservable. InitiateClubDictionary fills _allClubs on the thread
 * pool, and ValidateExistingClubImages only works once that field is set: while it is null, the
 * call just starts the load and emits nothing, so it must be called again later. Each image is a
 * cold observable that chains a UnityWebRequest coroutine, an async file write and a true or false
 * result. A Zip over all of them yields one final flag.
 */
using ExcelConverter;
using Zenlanix.Base;
using RestSharp.Extensions.MonoHttp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;

namespace Zenlanix.Coordinators
{
    public class ClubImagesCoordinator : CoordinatorBase
    {
        /// <summary>
        /// Emits true when every image is present or downloaded and false when any download failed;
        /// nothing is emitted while the club dictionary is still unloaded.
        /// </summary>
        public IObservable<bool> OnImageDownloadCompleteObservable => _onImageDownloadCompleteSubject.AsObservable();
        #region Constants
        private const string ImagesTable = "Images";
        private const string PerformanceFittingFolder = "PerformanceFitting";
        private const string ImagesFolder = "Images";
        private const string ClubImageDB = "PerformanceFittingDB.xlsx";
        private const string PngExtension = ".png";
        /// <summary>
        /// Zero-based cell indexes within each row of the Images table: the club id column and the
        /// URL column.
        /// </summary>
        private const int ExcelColumnId = 0;
        private const int ExcelColumnUrl = 1;
        #endregion

        /// <summary>
        /// Map from club id to image URL; stays null until InitiateClubDictionary has read a
        /// workbook that contains an Images table.
        /// </summary>
        Dictionary<string, string> _allClubs;

        private Subject<bool> _onImageDownloadCompleteSubject = new Subject<bool>();
        private IDisposable _clubDictionaryDisposable;

        public ClubImagesCoordinator()
        {
            // Disposes _disposables, which holds the Zip subscription made in
            // ValidateExistingClubImages, when the application quits.
            Application.quitting += () => _disposables.Dispose();
        }

        public void InitiateClubDictionary()
        {
            var path = Path.Combine(Application.persistentDataPath, PerformanceFittingFolder, ClubImageDB);
            // The workbook is parsed inside Observable.Create subscribed on the thread pool, so
            // this call returns at once and _allClubs is set later on another thread.
            _clubDictionaryDisposable = Observable.Create<Unit>(observer =>
            {
                ExcelHelper excelConverter = new ExcelHelper();
                Excel excel = excelConverter.LoadExcel(path);
                var clubDictionary = new Dictionary<string, string>();

                var images = excel.tables.FirstOrDefault(x => x.tableName == ImagesTable);
                if (images != null)
                {
                    // With i running from 1 to numberOfRows - 1 and GetRow(i + 1), the rows read
                    // are GetRow(2) through GetRow(numberOfRows); for numberOfRows 4 that is rows
                    // 2, 3 and 4.
                    for (var i = 1; i < images.numberOfRows; i++)
                    {
                        var imageRow = images.GetRow(i + 1);
                        // Dictionary.Add throws on a repeated club id, so the ids in the sheet
                        // must be unique.
                        clubDictionary.Add(imageRow[ExcelColumnId].value, imageRow[ExcelColumnUrl].value);
                    }

                    // The field is replaced only after the whole table is read, so readers never
                    // see a half-filled map; without an Images table it keeps its previous value.
                    _allClubs = clubDictionary;
                }

                observer.OnNext(Unit.Default);
                observer.OnCompleted();

                _clubDictionaryDisposable.Dispose();
                return Disposable.Empty;
            })
                .SubscribeOn(Scheduler.ThreadPool)
                .Subscribe();
        }

        public void ValidateExistingClubImages()
        {
            if (_allClubs == null)
            {
                InitiateClubDictionary();
                return;
            }

            var directoryPath = Path.Combine(Application.persistentDataPath, PerformanceFittingFolder, ImagesFolder);
            // Starts as a copy of every club, which is what gets downloaded when the images folder
            // does not exist yet.
            var clubsToDownload = new Dictionary<string, string>(_allClubs);

            if (Directory.Exists(directoryPath))
            {
                // The pattern *.png* matches any file whose name contains .png; GetFiles returns
                // full paths.
                var existingFiles = Directory.GetFiles(Path.Combine(directoryPath), $"*{PngExtension}*");

                // Skip downloading when file already exists
                var existingClubImages = _allClubs
                    .Where(club => existingFiles.Contains(club.Value))
                    .ToDictionary(t => t.Key, t => t.Value);

                // Except compares whole key/value pairs, leaving the clubs that were not matched
                // above.
                clubsToDownload = _allClubs.Except(existingClubImages)
                    .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

                // When nothing is left to fetch, true is reported at once and no download or Zip
                // is set up.
                if (clubsToDownload.Count == 0)
                {
                    _onImageDownloadCompleteSubject.OnNext(true);
                    return;
                }
            }

            Directory.CreateDirectory(Path.Combine(directoryPath));
            var clubImages = new List<IObservable<bool>>();

            foreach (var pair in clubsToDownload)
            {
                var path = Path.Combine(Application.persistentDataPath, PerformanceFittingFolder, ImagesFolder, $"{pair.Key}{PngExtension}");
                // Observable.Create is cold, so no request starts until Zip subscribes below.
                var observable = Observable.Create<bool>(
                        observer =>
                        {
                            Task.Run(() =>
                            {
                                DownloadData(pair.Value)
                                    .Subscribe(bytes =>
                                    {
                                        if (bytes == null)
                                        {
                                            var message = $"Failed to download {pair.Key}.";
                                            observer.OnError(new Exception(message));
                                            observer.OnNext(false);
                                            observer.OnCompleted();
                                        }

                                        if (bytes != null)
                                        {
                                            ApplyDataAsync(bytes);
                                        }

                                        // Nothing awaits this async void local function, so
                                        // exceptions from SaveImageAsync are caught inside it and
                                        // passed on as OnError.
                                        async void ApplyDataAsync(byte[] buffer)
                                        {
                                            try
                                            {
                                                // Save to persistent data path
                                                await SaveImageAsync(buffer, path);

                                                observer.OnNext(true);
                                                observer.OnCompleted();
                                            }
                                            catch (Exception error)
                                            {
                                                observer.OnError(error);
                                            }
                                        }
                                    }, error =>
                                    {
                                        observer.OnNext(false);
                                        observer.OnCompleted();
                                    });
                            });
                            return Disposable.Empty;
                        });

                clubImages.Add(observable);
            }

            // Wait for all images to download
            Observable.Zip(clubImages)
                .Subscribe(zipped =>
                {
                    // Zip emits once every download has produced a value; any false makes the
                    // whole result false, e.g. [true, false, true] gives playable false.
                    var failed = zipped
                        .Where(x => x == false)
                        .ToList();

                    var playable = failed.Count == 0;
                    _onImageDownloadCompleteSubject.OnNext(playable);
                })
                .AddTo(_disposables);
        }

        private IObservable<byte[]> DownloadData(string path)
        {
            // Runs the request as a UniRx coroutine and delivers its bytes as an observable.
            return Observable.FromCoroutine<byte[]>(observer => NetworkManagerMethod(path, observer));
        }

        private IEnumerator NetworkManagerMethod(string path, IObserver<byte[]> observer)
        {
            // UrlPathEncode escapes characters such as spaces in the URL taken from the sheet.
            var url = HttpUtility.UrlPathEncode(path);
            using (var webRequest = UnityWebRequest.Get(url))
            {
                yield return webRequest.SendWebRequest();

                if (webRequest.result == UnityWebRequest.Result.Success)
                {
                    observer.OnNext(webRequest.downloadHandler.data);
                    observer.OnCompleted();
                }
                else
                {
                    // The error carries webRequest.error; the subscriber in
                    // ValidateExistingClubImages turns it into a false result.
                    observer.OnError(new Exception(webRequest.error));
                }
            }
        }

        private async Task SaveImageAsync(byte[] buffer, string path)
        {
            // An existing file is kept and counts as saved; without this check FileMode.CreateNew
            // below would throw an IOException for it.
            if (File.Exists(path))
            {
                return;
            }

            // Opened for asynchronous writes with a buffer the size of the image; FileShare.None
            // blocks other access while the file is written.
            using (var fs = new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.None, buffer.Length, useAsync: true))
            {
                await fs.WriteAsync(buffer, 0, buffer.Length);
            }
        }
    }
}
