/*
 * Adds a timeout to a task: the task races a delay, and if the delay finishes first a
 * TimeoutException is thrown.
 */
using System;
using System.Threading.Tasks;

namespace Service.FileSystem {
    public static class TaskExtensions {
        public static async Task<T> TimeoutAfter<T>(this Task<T> task, TimeSpan timeout) {
            if (await Task.WhenAny(task, Task.Delay(timeout)) == task) {
                // Awaiting the finished task returns its result or rethrows its exception.
                return await task;
            }
            else {
                // The original task is not cancelled and keeps running.
                throw new TimeoutException("The operation has timed out.");
            }
        }
    }
}
