/*
 * Wraps PlayerPrefs reads and writes so they can be called from any thread. Each method first
 * calls PlayerPrefs directly. If that throws, as Unity does for calls made off the main thread, it
 * enqueues the same call on UnityMainThreadDispatcher and blocks the calling thread on a
 * TaskCompletionSource until the queued action sets a result. Booleans are stored as integers, 1
 * for true and 0 for false, so GetBool and SetBool use the same key format as GetInt and SetInt.
 */
using System.Threading.Tasks;
using UnityEngine;

public class AsyncCompatiblePlayerPrefs
{
    protected string GetString(string key)
    {
        string returnString = null;
        try
        {
            returnString = PlayerPrefs.GetString(key);
        }
        catch
        {
            // The TaskCompletionSource carries the value back from the main thread, and reading
            // Result below blocks until the queued lambda calls SetResult.
            var signal = new TaskCompletionSource<string>();
            Zenlanix.Tools.UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                signal.SetResult(PlayerPrefs.GetString(key));
            });
            returnString = signal.Task.Result;
        }
        return returnString;
    }

    protected void SetBool(string key, bool value)
    {
        try
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
            // SetBool is the only setter here that also calls Save, so its value is flushed right
            // away while the other setters only change the in-memory value.
            PlayerPrefs.Save();
        }
        catch
        {
            var signal = new TaskCompletionSource<object>();
            Zenlanix.Tools.UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                PlayerPrefs.SetInt(key, value ? 1 : 0);
                PlayerPrefs.Save();
                // The result object carries no data; it only releases the Wait below once the
                // write has run on the main thread.
                signal.SetResult(new object());
            });
            signal.Task.Wait();
        }
    }

    protected bool GetBool(string key)
    {
        try
        {
            // A missing key reads as 0 and so as false, and any stored integer other than 1 also
            // reads as false; for example, a stored 2 gives false.
            return PlayerPrefs.GetInt(key, defaultValue: 0) == 1;
        }
        catch
        {
            var signal = new TaskCompletionSource<bool>();
            Zenlanix.Tools.UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                var storedValue = PlayerPrefs.GetInt(key, defaultValue: 0) == 1;
                signal.SetResult(storedValue);
            });
            return signal.Task.Result;
        }
    }

    protected bool hasKey(string key)
    {
        bool returnBool = false;
        try
        {
            returnBool = PlayerPrefs.HasKey(key);
        }
        catch
        {
            var signal = new TaskCompletionSource<bool>();
            // This is the only method that checks the dispatcher exists before enqueuing; without
            // one, the queued call would never run.
            if (Zenlanix.Tools.UnityMainThreadDispatcher.Exists())
            {
                Zenlanix.Tools.UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    signal.SetResult(PlayerPrefs.HasKey(key));
                });
            }
            else
            {
                throw;
            }
            // When no dispatcher exists, the original exception is rethrown instead of waiting.
            returnBool = signal.Task.Result;
        }
        return returnBool;
    }

    protected void SetString(string key, string value)
    {
        try
        {
            PlayerPrefs.SetString(key, value);
        }
        catch
        {
            var signal = new TaskCompletionSource<object>();
            Zenlanix.Tools.UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                PlayerPrefs.SetString(key, value);
                signal.SetResult(new object());
            });
            signal.Task.Wait();
        }
    }
    protected void DeleteKey(string key)
    {
        try
        {
            PlayerPrefs.DeleteKey(key);
        }
        catch
        {
            var signal = new TaskCompletionSource<object>();
            Zenlanix.Tools.UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                PlayerPrefs.DeleteKey(key);
                signal.SetResult(new object());
            });
            signal.Task.Wait();
        }
    }

    public void SetInt(string key, int value)
    {
        try
        {
            PlayerPrefs.SetInt(key, value);
        }
        catch
        {
            var signal = new TaskCompletionSource<object>();
            Zenlanix.Tools.UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                PlayerPrefs.SetInt(key, value);
                signal.SetResult(new object());
            });
            signal.Task.Wait();
        }
    }

    public int GetInt(string key, int defaultValue)
    {
        try
        {
            // defaultValue is returned for an absent key on both the direct path and the
            // dispatched path.
            return PlayerPrefs.GetInt(key, defaultValue);
        }
        catch
        {
            var signal = new TaskCompletionSource<int>();
            Zenlanix.Tools.UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                var storedValue = PlayerPrefs.GetInt(key, defaultValue);
                signal.SetResult(storedValue);
            });
            return signal.Task.Result;
        }
    }
}
