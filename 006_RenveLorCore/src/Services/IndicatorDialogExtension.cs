/*
 * Adds convenience overloads to IIndicatorDialogService that supply a default wait label from
 * resources and adapt value-returning or task-returning work to the service's Show and
 * ShowSynchronously methods. Results are captured in a local that the callback writes. The Show
 * overloads then poll every 100 ms until the callback sets a completion flag, so they block the
 * calling thread.
 */
using System;
using System.Threading.Tasks;
using RenveLor.Resources.Strings;

namespace RenveLor.Core.Services
{
    using Resources = RenveLor.Resources.Strings.Resources;
    public static class IndicatorDialogExtension
    {
        static string DefaultMessage => Resources.LABEL_WAIT;

        public static void ShowSynchronously(this IIndicatorDialogService service, Action action) =>
            service.ShowSynchronously(DefaultMessage, action);

        public static T ShowSynchronously<T>(this IIndicatorDialogService service, Func<T> func)
        {
            // ret stays default(T) if the service never invokes the callback; it is read only
            // after ShowSynchronously returns.
            T ret = default(T);
            service.ShowSynchronously(DefaultMessage, () =>
            {
                ret = func();
            });
            return ret;
        }

        public static void Show(this IIndicatorDialogService service, Action action) =>
            service.Show(DefaultMessage, action);

        public static T Show<T>(this IIndicatorDialogService service, string message, Func<T> func)
        {
            (T ret, bool isCompleted) completed = (default, false);

            service.Show(message, () =>
            {
                try
                {
                    completed = (func(), true);
                }
                finally
                {
                    // Setting the flag in finally ends the wait loop even when func throws, in
                    // which case ret stays default.
                    completed.isCompleted = true;
                }
            });

            // If the service never runs the callback, this loop does not end.
            while (!completed.isCompleted)
            {
                Task.Delay(100).Wait();
            }

            return completed.ret;
        }
        public static T Show<T>(this IIndicatorDialogService service, Func<T> func) => Show(service, DefaultMessage, func);

        public static void Show(this IIndicatorDialogService service, string message, Func<Task> action)
        {
            var completed = false;
            service.Show(message, () =>
            {
                try
                {
                    // Wait keeps the callback running until the task finishes, so the flag is set
                    // only afterwards; a faulted task throws an AggregateException here.
                    action().Wait();
                }
                finally
                {
                    completed = true;
                }
            });
            while (!completed)
            {
                Task.Delay(100).Wait();
            }
        }

        public static T Show<T>(this IIndicatorDialogService service, string message, Func<Task<T>> func)
        {
            // Reuses the Func<T> overload, with Result blocking inside the callback until the task
            // completes.
            return Show(service, message, () => func().Result);
        }

        public static void Show(this IIndicatorDialogService service, Func<Task> action) =>
            Show(service, DefaultMessage, action);

        public static T Show<T>(this IIndicatorDialogService service, Func<Task<T>> func) =>
            Show(service, DefaultMessage, func);
    }
}
