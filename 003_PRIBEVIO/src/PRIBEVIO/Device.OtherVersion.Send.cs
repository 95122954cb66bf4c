/*
 * Sends request messages to the device through a connection worker queue, and builds a few typed
 * requests on top of that. SendAsync hands a retrying send job to connectionWorker, then awaits a
 * shared TaskCompletionSource that the job completes with either the response or a failure. Each
 * attempt runs OnSendMessageAsync on the thread pool with its own completion source. The ping,
 * last-shot, version and device-info methods each wrap one SendAsync call with logging.
 * GetFilesystemVersionAsync reads the versionData state kept by the class, and GetDeviceInfoAsync
 * updates its Info object.
 */
using System;
using System.Threading.Tasks;

using DeviceMessages;
using DeviceMessages2;
using PRIBEVIO.Messaging;
using Localization;

namespace PRIBEVIO
{
    public abstract partial class Device : IComparable
    {
        /// <summary>
        /// Queues a message for the device and waits for its response.
        /// </summary>
        /// <typeparam name="TResponse">The expected response type.</typeparam>
        /// <param name="message">The message to send.</param>
        /// <param name="messageType">
        /// One of the <see cref="Messages"/> enumerations.
        /// </param>
        async Task<TResponse> SendAsync<TResponse>(Message message, Messages messageType)
        {
            // Both texts are computed once and reused by the local functions below, so every log
            // line from every attempt names the same message and message type.
            string messageIn = message.ToString();
            string messageOut = Message.ToString(messageType);

            if (DeviceAPI.logWarnings)
            {
                DeviceAPI.WriteLog(StringTable.GetString808() + messageIn + StringTable.GetString802() + messageOut, false, false, false, false, false);
            }

            if (DeviceAPI.logWarnings)
            {
                DeviceAPI.WriteLog(StringTable.GetString809(), false, false, false, false, false);
            }

            // This source is shared by this method and the queued job, and the job completes it
            // once. The await below is how the caller learns the outcome, so the source has to
            // exist before the job is queued.
            var messageOutSemaphore = new TaskCompletionSource<object>();

            if (DeviceAPI.logWarnings)
            {
                DeviceAPI.WriteLog(StringTable.GetString810(), false, false, false, false, false);
            }

            // The lambda is only queued here, and the connection worker decides when it runs. The
            // 3 is the total number of attempts, not extra retries after the first one.
            connectionWorker.Enqueue(() => RunWithRetries(SendOnce, messageOutSemaphore, 3));

            if (DeviceAPI.logWarnings)
            {
                DeviceAPI.WriteLog(StringTable.GetString811(), false, false, false, false, false);
            }

            // This stays null if the await below throws, and that null is what gets cast and
            // returned.
            object result = null;

            try
            {
                if (DeviceAPI.logWarnings)
                {
                    DeviceAPI.WriteLog(StringTable.GetString812(), false, false, false, false, false);
                }

                // The queued work sets this source to the response on success, or to a failure
                // after three failed attempts, so a total failure surfaces here as an exception.
                result = (TResponse)await messageOutSemaphore.Task.ConfigureAwait(false);

                if (DeviceAPI.logWarnings)
                {
                    DeviceAPI.WriteLog(StringTable.GetString813(), false, false, false, false, false);
                }
            }
            catch (Exception exception)
            {
                // A failed send reaches this handler through the completion source, including the
                // exception that RunWithRetries creates after its last attempt.
                DeviceAPI.WriteLog(string.Format(StringTable.GetString814(), exception), false, false, false, false, false);

                messageOutSemaphore.SetException(exception);
            }

            if (DeviceAPI.logWarnings)
            {
                DeviceAPI.WriteLog(StringTable.GetString815(), false, false, false, false, false);
            }

            return (TResponse)result;

            // This runs on the connection worker. Each attempt gets a new completion source, and
            // the shared completion passed in is set only by this function, which releases
            // SendAsync.
            async Task<TResponse> RunWithRetries(Func<TaskCompletionSource<object>, Task<TResponse>> sendOnce, TaskCompletionSource<object> completion, int maxRetries)
            {
                if (DeviceAPI.logWarnings)
                {
                    DeviceAPI.WriteLog(StringTable.GetString1085() + messageIn + StringTable.GetString802() + messageOut, false, false, false, false, false);
                }

                // Attempts are counted from 1. With maxRetries at 3, the loop tries at counts 1, 2
                // and 3, then falls through to the failure path.
                int repeatCount = 1;

                while (repeatCount <= maxRetries)
                {
                    try
                    {
                        // Attempts after the first are always logged, even when warning logging is
                        // off, so a retry always shows in the log.
                        if (repeatCount > 1 || DeviceAPI.logWarnings)
                        {
                            DeviceAPI.WriteLog(string.Format(StringTable.GetString1086(), repeatCount), false, false, false, false, false);
                        }

                        // Send the message.
                        var value = await sendOnce(new TaskCompletionSource<object>()).ConfigureAwait(false);

                        if (repeatCount > 1 || DeviceAPI.logWarnings)
                        {
                            DeviceAPI.WriteLog(string.Format(StringTable.GetString1087(), repeatCount), false, false, false, false, false);
                        }

                        // Completing the shared source with the response is what releases the
                        // await in SendAsync. The return value only completes the worker's own
                        // task.
                        completion.SetResult(value);

                        return value;
                    }
                    catch (Exception exception)
                    {
                        // The exception is logged and swallowed, and the loop goes straight to the
                        // next attempt with no pause in between.
                        DeviceAPI.WriteLog(string.Format(StringTable.GetString1088(), repeatCount, exception), false, false, false, false, false);
                    }

                    repeatCount++;
                }

                // This is reached only when every attempt threw. The same text is logged and used
                // as the failure message, and TrySetException does not throw if the source is
                // already complete.
                string text = StringTable.GetString1089();
                DeviceAPI.WriteLog(text, false, false, false, false, false);

                var error = new Exception(text);
                completion.TrySetException(error);

                // This exception faults the task handed to the connection worker; the caller of
                // SendAsync gets the failure through the completion source above.
                throw error;
            }

            // Starts one attempt on the thread pool and returns its task without awaiting it. The
            // await in RunWithRetries then sees the result or the exception of OnSendMessageAsync
            // for this message and type.
            Task<TResponse> SendOnce(TaskCompletionSource<object> attemptCompletion)
            {
                if (DeviceAPI.logWarnings)
                {
                    DeviceAPI.WriteLog(StringTable.GetString806() + messageIn + StringTable.GetString119() + messageOut, false, false, false, false, false);
                }

                var task = Task.Run(async () => await OnSendMessageAsync<TResponse>(message, messageType, attemptCompletion).ConfigureAwait(false));

                if (DeviceAPI.logWarnings)
                {
                    DeviceAPI.WriteLog(StringTable.GetString807(), false, false, false, false, false);
                }

                return task;
            }
        }

        /// <summary>
        /// Waits pauseTime milliseconds through Task.Delay and then completes, doing no other work.
        /// </summary>
        static async Task OnRepeatTimerAsync(int pauseTime)
        {
            await Task.Delay(pauseTime).ConfigureAwait(false);
        }

        /// <summary>
        /// Reports the current value of the rightHanded field and logs it when environment logging
        /// is on. Nothing is awaited, so the task is already complete when it is returned.
        /// </summary>
        public async Task<bool> GetIsConnectedAsync()
        {
            bool value = rightHanded;

            if (DeviceAPI.logEnvironment)
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString816(), rightHanded), false, false, false, false, false);
            }

            return value;
        }

        private async Task<PingResponse2> PingAsync()
        {
            if (DeviceAPI.logEnvironment)
            {
                DeviceAPI.WriteLog(StringTable.GetString817(), false, false, false, false, false);
            }

            var result = await SendAsync<PingResponse2>(new PingRequest2(), Messages.Player2PC_Ping).ConfigureAwait(false);

            // An invalid ping is only logged. The response is returned to the caller either way,
            // so a caller that cares must check IsPingValid itself.
            if (!result.IsPingValid())
            {
                DeviceAPI.WriteLog(StringTable.GetString335(), false, false, false, false, false);
            }

            if (DeviceAPI.logEnvironment)
            {
                DeviceAPI.WriteLog(StringTable.GetString818(), false, false, false, false, false);
            }

            return result;
        }

        /// <summary>
        /// Requests the last shot and returns the BallLaunch exactly as SendAsync produced it, with
        /// no checks of its own.
        /// </summary>
        private async Task<BallLaunch> ReadShotDataAsync()
        {
            if (DeviceAPI.logEnvironment)
            {
                DeviceAPI.WriteLog(StringTable.GetString819(), false, false, false, false, false);
            }

            var result = await SendAsync<BallLaunch>(new GetLastShotMessage2(), Messages.Player2PC_GetLastShot).ConfigureAwait(false);

            if (DeviceAPI.logEnvironment)
            {
                DeviceAPI.WriteLog(StringTable.GetString820(), false, false, false, false, false);
            }

            return result;
        }

        /// <summary>
        /// Gets the device's firmware versions.
        /// </summary>
        public async Task<VersionData> GetFilesystemVersionAsync()
        {
            if (DeviceAPI.logEnvironment)
            {
                DeviceAPI.WriteLog(StringTable.GetString821(), false, false, false, false, false);
            }

            // The warning text only chooses which message is logged at the end. It does not affect
            // the return value.
            string warning = StringTable.GetString57();
            // The cached versions count as known when either firmware number is non-zero. For
            // example, a null versionData or version 0.0 sends a request, while 1.0 or 0.4 does
            // not.
            if (versionData != null && ((versionData.FirmwareMajorNumber != 0) || (versionData.FirmwareMinorNumber != 0)))
            {
                warning = StringTable.GetString823();
            }
            else
            {
                warning = StringTable.GetString822();
                // The response object is not used here. The method returns the versionData field
                // as it stands once the request completes.
                await SendAsync<VersionResponse>(new GetVersionRequest(), Messages.Player2PC_GetFilesystemVersions).ConfigureAwait(false);
            }

            if (DeviceAPI.logEnvironment)
            {
                DeviceAPI.WriteLog(StringTable.GetString824() + warning, false, false, false, false, false);
            }

            return versionData;
        }

        /// <summary>
        /// Tells the electronics to send its device info.
        /// </summary>
        /// <returns>The DeviceInfo object.</returns>
        public async Task<DeviceInfo> GetDeviceInfoAsync()
        {
            if (DeviceAPI.logEnvironment)
            {
                DeviceAPI.WriteLog(StringTable.GetString825(), false, false, false, false, false);
            }

            // Reads the response into a DeviceInfo, then copies seven of its fields onto the
            // existing Info object rather than replacing that object.
            var result = (await SendAsync<GetDeviceInfoResponse2>(new GetDeviceInfoMessage2(), Messages.Player2PC_GetDeviceInfo).ConfigureAwait(false)).ReadDeviceInfo();

            Info.Name = result.Name;
            Info.Serial = result.Serial;
            Info.Model = result.Model;
            Info.Date = result.Date;
            Info.Hardware = result.Hardware;
            Info.ModelVariant = result.ModelVariant;
            Info.DeviceType = result.DeviceType;

            if (DeviceAPI.logEnvironment)
            {
                DeviceAPI.WriteLog(StringTable.GetString826(), false, false, false, false, false);
            }

            return result;
        }
    }
}
