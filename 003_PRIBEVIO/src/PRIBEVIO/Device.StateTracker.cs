/*
 * Runs async work items for one device strictly one at a time and in the order they were added,
 * with a watchdog that cancels the queue when it stops moving. Enqueue adds delegates to a
 * blocking queue, and the Consume task takes and awaits them. The Watch task polls every five
 * seconds and cancels the shared token when items are waiting but none has been taken for about a
 * minute. EnsureWorkers starts whichever of the two tasks is missing or finished, and StopWorkers
 * cancels them and waits for them. The three public methods hold one semaphore in turn and are
 * async void, so errors are logged rather than returned to callers.
 */
using System;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Linq;
using PRIBEVIO.Messaging;
using System.Collections;
using System.Collections.Concurrent;

namespace PRIBEVIO
{
  public abstract partial class Device : IComparable
  {
    #region Private Members

    /// <summary>
    /// Owns the consumer task, the watchdog task and the cancellation source they share; every
    /// change to those three fields happens while the gate is held.
    /// </summary>
    private class DeviceStateTracker
    {

      /// <summary>
      /// Single-permit lock shared by StopWorkers, EnsureWorkers and Enqueue. Each waits at most 20
      /// seconds for it; on timeout that method only logs and does none of its work.
      /// </summary>
      readonly SemaphoreSlim gate = new SemaphoreSlim(1);

      /// <summary>
      /// Unbounded, so Add never blocks. Items are delegates that create their task only when the
      /// consumer invokes them, so no queued work starts early.
      /// </summary>
      BlockingCollection<Func<Task>> queue = new BlockingCollection<Func<Task>>();

      private Device owner;
      private Task consumerTask;
      private Task watchdogTask;
      private CancellationTokenSource cancelSource;
      /// <summary>
      /// Counts items the consumer has taken. Only Consume increments it, and Watch compares it
      /// against its last snapshot to detect a stalled queue.
      /// </summary>
      private int queueVersion = 0;

      public DeviceStateTracker(Device device)
      {
        this.owner = device;
        if (DeviceAPI.logTrace)
        {
          DeviceAPI.WriteLog($"Message queue created for {owner.ToString(false)}{Localization.StringTable.GetString119()}{this.Describe()}", false, false, false, false, false);
        }
      }

      /// <summary>
      /// When the tracker is collected, cancellation is requested so both loops can end.
      /// </summary>
      ~DeviceStateTracker()
      {
        if (DeviceAPI.logTrace)
        {
          DeviceAPI.WriteLog($"Message queue finalized{this.Describe()}", false, false, false, false, false);
        }
        cancelSource?.Cancel();
        if (DeviceAPI.logTrace)
        {
          DeviceAPI.WriteLog($"Message queue finalized. Cancellation token source cancelled.{this.Describe()}", false, false, false, false, false);
        }
      }
      /// <summary>
      /// Returns an empty string when tracing is off, so the many interpolated log calls add
      /// nothing then. The MessageQueueCount label shows queueVersion, not the number of queues.
      /// </summary>
      private string Describe()
      {
        if (DeviceAPI.logTrace)
        {
          string syncContextName = SynchronizationContext.Current?.GetType()?.Name;
          return string.Format(" SyncCntx: {0} MessageQueueCount: {1} Message Count: {2} Message Completed: {3}", syncContextName, queueVersion, queue?.Count, queue?.IsCompleted) + string.Format(" processorTask: Id:{0} Status:{1} cancelled: {2}", consumerTask?.Id, consumerTask?.Status, cancelSource?.IsCancellationRequested);
        }
        return "";
      }
      /// <summary>
      /// Callers cannot await this method, so a later EnsureWorkers or Enqueue may run before
      /// shutdown finishes; the gate is what keeps their changes apart.
      /// </summary>
      public async void StopWorkers()
      {
        if (DeviceAPI.logTrace)
        {
          DeviceAPI.WriteLog($"Stopping message queue.{this.Describe()}", false, false, false, false, false);
        }
        bool messageQueueLocked = false;
        try
        {
          messageQueueLocked = await gate.WaitAsync(20000).ConfigureAwait(false);
          if (messageQueueLocked)
          {
            if (DeviceAPI.logTrace)
            {
              DeviceAPI.WriteLog($"Message queue locked. Checking tasks.{this.Describe()}", false, false, false, false, false);
            }
            if (consumerTask != null || watchdogTask != null || cancelSource != null)
            {
              // Cancelling before either wait lets both loops see the request together, so the two
              // 10-second waits overlap instead of running back to back.
              cancelSource?.Cancel();
              // Wait for the tasks to complete gracefully
              if (consumerTask != null)
              {
                if (DeviceAPI.logTrace)
                {
                  DeviceAPI.WriteLog($"Waiting on processing task.{this.Describe()}", false, false, false, false, false);
                }
                // Blocks for up to 10 seconds. Consume catches all of its own exceptions, so this
                // wait returns true rather than throwing once the task ends.
                if (consumerTask.Wait(10000))
                {
                  consumerTask.Dispose();
                  consumerTask = null;
                  if (DeviceAPI.logTrace)
                  {
                    DeviceAPI.WriteLog($"Processing task disposed.{this.Describe()}", false, false, false, false, false);
                  }
                }
                else
                {
                  // On timeout the field keeps the still-running task, so a later EnsureWorkers
                  // sees it as active and will not start a second consumer.
                  if (DeviceAPI.logTrace)
                  {
                    DeviceAPI.WriteLog($"Process task process did not complete in 10 seconds.{this.Describe()}", false, false, false, false, false);
                  }
                }
              }
              if (watchdogTask != null)
              {
                if (DeviceAPI.logTrace)
                {
                  DeviceAPI.WriteLog($"Waiting on analyze task.{this.Describe()}", false, false, false, false, false);
                }
                // WaitAny is used because it returns 0 on completion or -1 on timeout without
                // rethrowing. A watchdog that faulted after detecting a stall can then be logged
                // and disposed here.
                if (Task.WaitAny(new[] { watchdogTask }, 10000) == 0)
                {
                  if (watchdogTask.IsFaulted)
                  {
                    DeviceAPI.WriteLog($"Analyze task faulted.{this.Describe()} {watchdogTask.Exception}", false, false, false, false, false);
                  }
                  watchdogTask.Dispose();
                  watchdogTask = null;
                  if (DeviceAPI.logTrace)
                  {
                    DeviceAPI.WriteLog($"Analyze task disposed.{this.Describe()}", false, false, false, false, false);
                  }
                }
                else
                {
                  DeviceAPI.WriteLog($"Analyze task process did not complete in 10 seconds.{this.Describe()}", false, false, false, false, false);
                }
              }
              if (cancelSource != null)
              {
                if (DeviceAPI.logTrace)
                {
                  DeviceAPI.WriteLog($"Disposing cancellation token source.{this.Describe()}", false, false, false, false, false);
                }
                // The source is disposed even if a task above timed out; EnsureWorkers makes a new
                // one when the field is null.
                cancelSource.Dispose();
                cancelSource = null;
                if (DeviceAPI.logTrace)
                {
                  DeviceAPI.WriteLog($"Cancellation token source disposed.{this.Describe()}", false, false, false, false, false);
                }
              }
              if (DeviceAPI.logTrace)
              {
                DeviceAPI.WriteLog($"Message Queue Stopped.{this.Describe()}", false, false, false, false, false);
              }
            }
            else
            {
              if (DeviceAPI.logTrace)
              {
                DeviceAPI.WriteLog($"No cancellation tokens associated with {this.Describe()}", false, false, false, false, false);
              }
            }
          }
          else
          {
            DeviceAPI.WriteLog($"Queue lock not acquired.{this.Describe()}", false, false, false, false, false);
          }
        }
        catch (Exception ex)
        {
          DeviceAPI.WriteLog($"messageQueueLocked: {messageQueueLocked} MessageQueue error for {this.Describe()}. {ex}", false, false, false, false, false);
        }
        finally
        {
          if (messageQueueLocked)
          {
            if (DeviceAPI.logTrace)
            {
              DeviceAPI.WriteLog($"messageQueueLocked: {messageQueueLocked} MessageQueue unlocked.{this.Describe()}", false, false, false, false, false);
            }
            gate.Release();
          }
        }
      }
      /// <summary>
      /// Enqueue calls this while holding the gate. The call then suspends at WaitAsync and only
      /// proceeds after Enqueue releases the lock, so the new message is already queued when the
      /// consumer starts.
      /// </summary>
      public async void EnsureWorkers()
      {
        if (DeviceAPI.logTrace)
        {
          DeviceAPI.WriteLog($"Try to start message queue.{this.Describe()}", false, false, false, false, false);
        }
        bool messageQueueLocked = false;
        try
        {
          messageQueueLocked = await gate.WaitAsync(20000).ConfigureAwait(false);
          if (messageQueueLocked)
          {
            if (DeviceAPI.logTrace)
            {
              DeviceAPI.WriteLog($"Queue locked.{this.Describe()}", false, false, false, false, false);
            }
            // Note: We may have come into this function more than once through separate tasks
            if ((consumerTask != null && !consumerTask.IsCompleted) && (watchdogTask != null && !watchdogTask.IsCompleted) && (cancelSource != null && !cancelSource.IsCancellationRequested))
            {
              DeviceAPI.WriteLog($"Message queue is already processing messages.{this.Describe()}", false, false, false, false, false);
              return;
            }
            // A cancelled source cannot be reset, so a fresh one is created. It must exist before
            // the tasks start, because both of them read it.
            if (cancelSource == null || cancelSource.IsCancellationRequested)
            {
              cancelSource = new CancellationTokenSource();
            }
            if (watchdogTask == null || watchdogTask.IsCompleted)
            {
              if (DeviceAPI.logTrace)
              {
                DeviceAPI.WriteLog($"Starting an analysis task.{this.Describe()}", false, false, false, false, false);
              }
              // Watch reads the cancelSource field on every pass, so the watchdog ends when
              // whichever source is current is cancelled.
              watchdogTask = Task.Run(Watch);
            }
            if (consumerTask == null || consumerTask.IsCompleted)
            {
              if (DeviceAPI.logTrace)
              {
                DeviceAPI.WriteLog($"Starting processingTask.{this.Describe()}", false, false, false, false, false);
              }
              // Consume captures the token of the current source once, when it starts enumerating.
              consumerTask = Task.Run(Consume);
            }
            if (DeviceAPI.logTrace)
            {
              DeviceAPI.WriteLog($"Message queue is active.{this.Describe()}", false, false, false, false, false);
            }
          }
          else
          {
            DeviceAPI.WriteLog($"Lock did not get.{this.Describe()}", false, false, false, false, false);
          }
        }
        catch (Exception ex)
        {
          DeviceAPI.WriteLog($"messageQueueLocked: {messageQueueLocked}  Message queuing error for {this.Describe()}. {ex}", false, false, false, false, false);
        }
        finally
        {
          if (messageQueueLocked)
          {
            if (DeviceAPI.logTrace)
            {
              DeviceAPI.WriteLog($"messageQueueLocked: {messageQueueLocked} MessageQueue unlocked.{this.Describe()}", false, false, false, false, false);
            }
            gate.Release();
          }
        }
      }
      /// <summary>
      /// If the gate is not acquired within 20 seconds, the message is logged about and never
      /// added.
      /// </summary>
      public async void Enqueue(Func<Task> message)
      {
        if (DeviceAPI.logTrace)
        {
          DeviceAPI.WriteLog($"Queueing message requested.{this.Describe()}", false, false, false, false, false);
        }
        bool messageQueueLocked = false;
        try
        {
          messageQueueLocked = await gate.WaitAsync(20000).ConfigureAwait(false);
          if (messageQueueLocked)
          {
            if (DeviceAPI.logTrace)
            {
              DeviceAPI.WriteLog($"Queue locked.{this.Describe()}", false, false, false, false, false);
            }
            if (consumerTask == null || consumerTask.IsCompleted)
            {
              DeviceAPI.WriteLog("No processing task.", false, false, false, false, false);
              // Not awaited, because this method holds the gate. The restart completes after the
              // finally block below releases the lock.
              EnsureWorkers();
            }
            if (DeviceAPI.logTrace)
            {
              DeviceAPI.WriteLog($"Queueing message.{this.Describe()}", false, false, false, false, false);
            }
            queue.Add(message);
            if (DeviceAPI.logTrace)
            {
              DeviceAPI.WriteLog($"Message Queued Successfully.{this.Describe()}", false, false, false, false, false);
            }
          }
          else
          {
            DeviceAPI.WriteLog($"Could not lock queue.{this.Describe()}", false, false, false, false, false);
          }
        }
        catch (Exception ex)
        {
          DeviceAPI.WriteLog($"messageQueueLocked: {messageQueueLocked} Queue message error for {this.Describe()}. {ex}", false, false, false, false, false);
        }
        finally
        {
          if (messageQueueLocked)
          {
            if (DeviceAPI.logTrace)
            {
              DeviceAPI.WriteLog($"messageQueueLocked: {messageQueueLocked} MessageQueue unlocked.{this.Describe()}", false, false, false, false, false);
            }
            gate.Release();
          }
        }

      }

      private async Task Watch()
      {
        // Snapshot of progress at start. A changed queueVersion later resets the stall timer.
        int currentCount = queueVersion;
        int totalTime = 0;
        if (DeviceAPI.logTrace)
        {
          DeviceAPI.WriteLog("Start analyzing messages.", false, false, false, false, false);
        }

        do
        {
          if (DeviceAPI.logTrace)
          {
            DeviceAPI.WriteLog($"Analyzing messages.{this.Describe()}", false, false, false, false, false);
          }
          // A stall counts only when items are waiting and none has been taken since the last
          // pass; an empty queue is never treated as stuck.
          if (queueVersion == (currentCount) && queue.Count != 0)
          {
            // This is a deadlock
            totalTime = totalTime + 5;
            // Each stalled pass adds 5, and the first pass runs before any delay. Passes at 0, 5,
            // … 60 seconds give totals 5 through 65, so the thirteenth consecutive stalled pass,
            // about 60 seconds in, is the first to exceed 60.
            if (totalTime > 60)
            {
              var msg = "Message Queue stopping due to deadlock";
              // This will stop the queue tasks and cause a upper level message to be logged.
              cancelSource.Cancel();
              DeviceAPI.WriteLog(msg, false, false, false, false, false);
              // Throwing leaves the watchdog task faulted rather than completed, and StopWorkers
              // logs the error when it waits on it.
              throw new Exception(msg);
            }
          }
          if (queueVersion != currentCount)
          {
            currentCount = queueVersion;
            totalTime = 0;
          }
          // The loop condition is checked only after this delay, so Watch can take up to five
          // seconds to notice cancellation.
          await Task.Delay(5000).ConfigureAwait(false);

        }
        while (!cancelSource.IsCancellationRequested);
        if (DeviceAPI.logTrace)
        {
          DeviceAPI.WriteLog($"Message analyzing stopped.{this.Describe()}", false, false, false, false, false);
        }
      }

      /// <summary>
      /// Ends only by leaving the consuming loop. Cancellation surfaces as
      /// OperationCanceledException from the enumeration, which is caught below as a normal stop.
      /// </summary>
      private async Task Consume()
      {
        if (DeviceAPI.logTrace)
        {
          DeviceAPI.WriteLog("Starting process queued messages.", false, false, false, false, false);
        }
        try
        {
          if (DeviceAPI.logTrace)
          {
            DeviceAPI.WriteLog($"Waiting for queued messages.{this.Describe()}", false, false, false, false, false);
          }
          // With no item present, this enumeration blocks the thread-pool thread until an item
          // arrives or the token is cancelled. Cancellation does not interrupt an item that is
          // already running.
          foreach (var procMsg in queue.GetConsumingEnumerable(cancelSource.Token))
          {
            try
            {
              // Incremented when an item is taken, not when it finishes. One item that runs over a
              // minute while others wait therefore trips the watchdog.
              queueVersion = queueVersion + 1;
              if (DeviceAPI.logTrace)
              {
                DeviceAPI.WriteLog($"Processing new message.{this.Describe()}", false, false, false, false, false);
              }
              // Awaited in full before the next item is taken, which is what keeps items serial.
              // The delegate is given no token, so it runs to its own end.
              await procMsg().ConfigureAwait(false);
              if (DeviceAPI.logTrace)
              {
                DeviceAPI.WriteLog($"Processed message task.{this.Describe()}", false, false, false, false, false);
              }
            }
            catch (Exception ex)
            {
              // The queue should not stop just because of an error.
              DeviceAPI.WriteLog($"{this.Describe()}Serious message processing error{ex}", false, false, false, false, false);
            }
          }
          if (DeviceAPI.logTrace)
          {
            DeviceAPI.WriteLog($"Message loop has exited.{this.Describe()}", false, false, false, false, false);
          }
        }
        catch (Exception ex)
        {
          // Cancellation is the expected way out of the loop, so it is only traced; any other
          // exception here came from the enumeration itself, not from an item.
          if (ex is OperationCanceledException)
          {
            if (DeviceAPI.logTrace)
            {
              DeviceAPI.WriteLog($"Queue message normal cancellation.{this.Describe()}", false, false, false, false, false);
            }
          }
          else
          {
            DeviceAPI.WriteLog($"Should never happen: {this.Describe()}Queue message error{ex}", false, false, false, false, false);
          }
        }
        if (DeviceAPI.logTrace)
        {
          DeviceAPI.WriteLog($"Processing task stopping...{this.Describe()}", false, false, false, false, false);
        }
      }
    }
    #endregion
  }
}
