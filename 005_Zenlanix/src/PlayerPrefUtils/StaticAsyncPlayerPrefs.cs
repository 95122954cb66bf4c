/*
 * Wraps PlayerPrefs reads, writes and deletes so they can be called even where the direct call
 * throws. Each method first calls PlayerPrefs directly; on any exception it logs the message,
 * queues the same call on UnityMainThreadDispatcher and blocks on a TaskCompletionSource until
 * that queued call sets a result. Every method is therefore synchronous to its caller despite the
 * class name. The Pref overloads at the end forward to the string versions, using pref.ToString()
 * as the key.
 */
using Zenlanix.Tools;
using System;
using System.Threading.Tasks;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;

namespace PlayerPrefUtils
{
    public static class StaticAsyncPlayerPrefs
    {
        public static string GetString(string key)
        {
            // Stays null only until one of the two paths below assigns it; both paths return the
            // PlayerPrefs value, which is an empty string for a missing key.
            string result = null;

            try
            {
                result = PlayerPrefs.GetString(key);
            }
            catch (Exception ex) 
            {
                Logger.LogError(ex.Message);
                // The TaskCompletionSource carries the value from the queued lambda back to this
                // thread.
                TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    tcs.SetResult(PlayerPrefs.GetString(key));
                });

                // Result blocks the calling thread until the dispatcher has run the queued lambda
                // and SetResult has been called.
                result = tcs.Task.Result;
            }
            
            return result;
        }

        public static bool GetBool(string key)
        {
            try
            {
                // Only a stored 1 reads as true; a missing key falls back to 0, and any other
                // stored value such as 2 also gives false.
                return PlayerPrefs.GetInt(key, 0) == 1;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message);
                TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    bool result = PlayerPrefs.GetInt(key, 0) == 1;
                    tcs.SetResult(result);
                });

                return tcs.Task.Result;
            }
        }

        /// <summary>
        /// defaultValue is passed to both the direct and the queued read, so a missing key yields
        /// it on either path.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0)
        {
            try
            {
                return PlayerPrefs.GetInt(key, defaultValue);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message);
                TaskCompletionSource<int> tcs = new TaskCompletionSource<int>();
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    int result = PlayerPrefs.GetInt(key, defaultValue);
                    tcs.SetResult(result);
                });

                return tcs.Task.Result;
            }
        }

        public static void SetBool(string key, bool value)
        {
            try
            {
                PlayerPrefs.SetInt(key, value ? 1 : 0);
                // SetBool is the only setter here that calls PlayerPrefs.Save, in both paths;
                // SetInt and SetString do not.
                PlayerPrefs.Save();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message);
                TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    PlayerPrefs.SetInt(key, value ? 1 : 0);
                    PlayerPrefs.Save();
                    // The object is only a completion signal; its value is never read.
                    tcs.SetResult(new object());
                });

                // Wait returns once the queued lambda has run both SetInt and Save.
                tcs.Task.Wait();
            }
        }

        public static void SetInt(string key, int value)
        {
            try
            {
                // No Save follows, unlike in SetBool.
                PlayerPrefs.SetInt(key, value);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message);
                TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    PlayerPrefs.SetInt(key, value);
                    tcs.SetResult(new object());
                });

                tcs.Task.Wait();
            }
        }

        public static void SetString(string key, string value)
        {
            try
            {
                PlayerPrefs.SetString(key, value);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message);
                TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    PlayerPrefs.SetString(key, value);
                    tcs.SetResult(new object());
                });

                tcs.Task.Wait();
            }
        }

        public static bool HasKey(string key)
        {
            bool result = false;
            try
            {
                result = PlayerPrefs.HasKey(key);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message);
                TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

                // Only HasKey checks that the dispatcher exists before queuing; the other methods
                // call Instance() without this check.
                if (UnityMainThreadDispatcher.Exists())
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        tcs.SetResult(PlayerPrefs.HasKey(key));
                    });
                }
                else
                {
                    // A bare throw rethrows the original exception with its stack trace when there
                    // is no dispatcher to fall back to.
                    throw;
                }

                result = tcs.Task.Result;
            }

            return result;
        }

        public static void DeleteKey(string key)
        {
            try
            {
                PlayerPrefs.DeleteKey(key);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message);
                TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    PlayerPrefs.DeleteKey(key);
                    tcs.SetResult(new object());
                });

                tcs.Task.Wait();
            }
        }

        /// <summary>
        /// The key is the text that pref.ToString() returns, so the string and Pref overloads read
        /// and write the same entry when those texts match.
        /// </summary>
        public static string GetString(Pref pref)
        { 
            return GetString(pref.ToString()); 
        }

        public static bool GetBool(Pref pref)
        { 
            return GetBool(pref.ToString()); 
        }

        public static int GetInt(Pref pref, int defaultValue = 0)
        { 
            return GetInt(pref.ToString(), defaultValue); 
        }

        public static void SetBool(Pref pref, bool value)
        { 
            SetBool(pref.ToString(), value);
        }

        public static void SetInt(Pref pref, int value)
        { 
            SetInt(pref.ToString(), value); 
        }

        public static void SetString(Pref pref, string value)
        { 
            SetString(pref.ToString(), value);
        }

        public static bool HasKey(Pref pref)
        { 
            return HasKey(pref.ToString()); 
        }

        public static void DeleteKey(Pref pref)
        { 
            DeleteKey(pref.ToString()); 
        }
    }
}
