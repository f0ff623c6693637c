using System;
using System.Threading.Tasks;

using ScanCanvas;

namespace ScanCanvas.Misc
{
    public class TaskHelper
    {
        public delegate void AsyncFunc(object obj);

        private TaskScheduler mUIContext;
        private Task mExecuteTask;

        // =======================================================

        public static void DelayExecute(int delayTime, Action action)
        {
            TaskHelper task = new TaskHelper();

            // The helper is built on the calling thread, so call this from the UI thread. After
            // the delay a pool thread blocks while the action runs on the UI thread.
            task.DelayExecute(() => task.CallInUIThread(action), delayTime);
        }

        /// <summary>
        /// UI 스레드에서 실행하기 위해 SynchronizationContext 를 얻어옴
        /// </summary>
        public TaskHelper()
        {
            mUIContext = TaskScheduler.FromCurrentSynchronizationContext();
        }

        /// <summary>
        /// 인자로 받은 action 을 UI 스레드 이후에 수행하도록 함
        /// </summary>
        /// <param name="action"></param>
        public void LateExecute(Action action)
        {
            // Hopping to the pool first means the action cannot run inline. It runs only once the
            // UI thread is free again.
            AsyncExecute(() => CallInUIThread(action));
        }

        /// <summary>
        /// 인자로 받은 action 을 스레드 풀에서 수행하도록 함
        /// </summary>
        /// <param name="action"></param>
        public void AsyncExecute(Action action)
        {
            // The task is discarded, so an exception thrown by the action is never observed here.
            Task.Run(action);
        }

        /// <summary>
        /// 인자로 받은 func 을 스레드 풀에서 수행하도록 함
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="func"></param>
        public void AsyncExecute(object obj, AsyncFunc func)
        {
            Task.Run(() => func(obj));
        }

        /// <summary>
        /// 인자로 받은 action 을 UI 스레드에서 수행하도록 함
        /// </summary>
        /// <param name="action"></param>
        public void CallInUIThread(Action action)
        {
            // RunSynchronously blocks the caller until the action finishes. It runs inline when
            // already on the UI thread and is queued to the UI scheduler otherwise.
            Task task = new Task(action);
            task.RunSynchronously(mUIContext);
        }

        /// <summary>
        /// 지연 후 action 실행
        /// </summary>
        /// <param name="action"></param>
        /// <param name="delayTime">milliseconds</param>
        public void DelayExecute(Action action, int delayTime)
        {
            // The action runs on a pool thread, not the UI thread. The delay counts from this
            // call.
            Task.Run(async () =>
            {
                await Task.Delay(delayTime);
                action();
            });
        }

        /// <summary>
        /// 지정된 시간간격마다 action 을 수행한다. action 이 false 를 반환할 때까지 수행한다
        /// </summary>
        /// <param name="action"></param>
        /// <param name="sleepTime"></param>
        public void Execute(Func<bool> action, int sleepTime)
        {
            // The first call is immediate, and the wait comes after each call rather than on a
            // fixed interval. If the action takes 30 ms and sleepTime is 100, calls come about
            // every 130 ms. A second Execute starts another loop and overwrites mExecuteTask.
            mExecuteTask = Task.Run(async () =>
            {
                while (action())
                {
                    await Task.Delay(sleepTime);
                }
            });
        }
    }
}
