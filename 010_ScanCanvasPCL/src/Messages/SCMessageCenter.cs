using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using ScanCanvas.Misc;

#if DEBUG
#endif

namespace ScanCanvas.Messages
{
    public class ReceiverInfo
    {
        public ReceiverCallback Receiver { get; private set; }
        public bool NeedUIThread { get; private set; }
        HashSet<int> AcceptableMessages { get; set; }

        internal bool Accepts(SCMessageBase msg) { return AcceptableMessages.Contains(msg.Id); }
        internal void Invoke(SCMessageBase msg)
        {
            if (Accepts(msg))
                Receiver(msg);
        }

        public ReceiverInfo(ReceiverCallback receiver, bool needUIThread, params int[] acceptables)
        {
            Receiver = receiver;
            NeedUIThread = needUIThread;
            AcceptableMessages = new HashSet<int>(acceptables);
        }
    }

    /// <summary>
    /// 큐. thread-safe
    /// </summary>
    public class MessageQueue
    {
        public List<SCMessageBase> Items { get; }

        #region 속성

        /// <summary>
        /// 큐가 가지고 있는 요소의 갯수. thread-safe
        /// </summary>
        public int Count
        {
            get
            {
                lock (this) { return Items.Count; }
            }
        }
        #endregion

        public MessageQueue()
        {
            Items = new List<SCMessageBase>();
        }

        #region 인큐/디큐

        /// <summary>
        /// 큐의 끝에 요소를 하나 추가. thread-safe
        /// </summary>
        /// <param name="msg"></param>
        public void Enqueue(SCMessageBase msg)
        {
            lock (this)
            {
                Items.Add(msg);
            }
        }

        /// <summary>
        /// 큐에서 요소를 하나 얻고 이를 큐에서 제거. thread-safe
        /// </summary>
        /// <returns></returns>
        public SCMessageBase Dequeue()
        {
            SCMessageBase msg = null;
            lock (this)
            {
                if (Items.Count > 0)
                {
                    msg = Items[0];
                    Items.RemoveAt(0);
                }
            }
            return msg;
        }
        /// <summary>
        /// 큐에서 요소를 하나 얻는다
        /// </summary>
        /// <returns></returns>
        public SCMessageBase Peek(int index = 0)
        {
            lock (this)
            {
                if (Items.Count > index)
                    return Items[index];
                return null;
            }
        }
        #endregion

        #region 삽입 / 제거

        public bool Contains(SCMessageBase msg)
        {
            lock (this)
            {
                return Items.Contains(msg);
            }
        }
        public void Remove(SCMessageBase msg)
        {
            lock (this)
            {
                Items.Remove(msg);
            }
        }
        public List<SCMessageBase> RemoveAll()
        {
            lock (this)
            {
                List<SCMessageBase> removals = new List<SCMessageBase>(Items);
                Items.Clear();
                return removals;
            }
        }

        #endregion
    }

    public class MessageCenter
    {
        public static bool NeedDebugMessage { get; set; }

        // =======================================================

        int mEnabledCount;

        /// <summary>
        /// UI 스레드에 message 를 넘기는 코드가 있는 기존 코드를 수정하지 않았기 때문에
        /// 동일한 UI 스레드에서 message 를 점유할 수 있도록 작업을 넘기는 스레드에서 UI 스레드를 잡고 있도록 suspend 시키고
        /// 기존 코드에서는 메시지만 넘기고 message thread 만 작업하도록 변경해 놓았다.
        /// Send 함수에서는 기존 코드에서 리시버 호출이 동기적으로 호출되어야 하므로 리시버 호출을 동기적으로 한다.
        /// 이 두 개념이 MessageCenter 의 두 스레드를 기존 스레드와 동일하게 보이게 만드는 수단이다
        /// </summary>
        protected TaskHelper mMessageTask;

        protected Stopwatch mUptime;

        bool mContinue;
        IManager mManager;
        IEvents mEvents;

        public int AllowedUptime { get; set; }

        public bool Enabled
        {
            get
            {
                return mEnabledCount == 0;
            }
            set
            {
                if (value)
                {
                    if (mEnabledCount > 0)
                        mEnabledCount--;
                }
                else
                {
                    mEnabledCount++;
                }
            }
        }

        protected MessageQueue MsgQueue { get; private set; }
        protected List<ReceiverInfo> ReceiverInfos { get; private set; }
        public bool NeedDoEvents { get; set; }

        List<int> mIgnores;

        #region 초기화

        public MessageCenter(IManager manager, IEvents events)
        {
            mManager = manager;
            mEvents = events;
            Enabled = true;
            MsgQueue = new MessageQueue();
            ReceiverInfos = new List<ReceiverInfo>();
            mUptime = new Stopwatch();

            mIgnores = new List<int>();
            AllowedUptime = 3000;

            mContinue = true;
            mMessageTask = new TaskHelper();
            mMessageTask.Execute(() =>
            {
                Invoke(MsgQueue);
                return mContinue;
            }, 100);
        }
        ~MessageCenter()
        {
            mUptime.Stop();
        }

        public void Stop()
        {
            mContinue = false;
        }
        #endregion

        // =======================================================

        private void Invoke(MessageQueue queue)
        {
            mUptime.Start();
            try
            {
                /*
                메시지를 queue 로부터 하나씩 가지고 와서 처리
                forms 에서는 하나의 메시지를 받아 다양한 객체가 한 번에 처리 할 수 있는데
                forms 처럼 처리하는 경우 서로 다른 숨은 스레드를 영역을 수정할 수 있기 때문에
                어쩔 수 없이 동일한 UI 스레드에서 처리하는 영역을 만들었다.
                여기서 기존 코드를 변경하지 않기 위해 Post 로 메시지를 전달하는 코드에서는
                UI 스레드를 suspend 시키고 message 스레드에서만 일하도록 변경하고
                그 유일하게 일하는 스레드에서 그렇게 해야 한다
                 */
                mMessageTask.CallInUIThread(delegate()
                {
                    while (queue.Count > 0
                        && mUptime.ElapsedMilliseconds < AllowedUptime)
                    {
                        InvokeReceiver(queue.Dequeue());
                    }
                });
            }
            finally
            {
                mUptime.Stop();
                mUptime.Reset();
            }
        }

        protected void InvokeReceiver(SCMessageBase msg)
        {
            if (!Enabled || msg == null
                || !msg.IsValid(mManager) || IsIgnore(msg.Id))
                return;

            msg.Manager = mManager;

            List<ReceiverInfo> infos = ReceiverInfos.Where(info => info.Accepts(msg)).ToList();

            /*
             forms 와는 다르게 하나의 메시지에 대해 리시버 호출이 하나의 스레드에서 되지 않도록 한다
             */
            foreach (ReceiverInfo info in infos)
            {
                if (info.NeedUIThread)
                    info.Invoke(msg);
                else
                    mMessageTask.AsyncExecute(delegate
                    {
                        info.Invoke(msg);
                    });
            }

            if (NeedDoEvents)
                mEvents.DoEvents(); // UI 스레드가 잠시 물려 있을 수 있으므로 이벤트를 발생시킨다
        }

        protected ReceiverInfo FindReceiverInfo(ReceiverCallback receiver)
        {
            return ReceiverInfos.FirstOrDefault(info => info.Receiver == receiver);
        }

        public void AddReceiver(ReceiverCallback receiver, params int[] acceptables)
        {
            if (FindReceiverInfo(receiver) == null)
                ReceiverInfos.Add(new ReceiverInfo(receiver, true, acceptables));
        }
        public void AddAsyncReceiver(ReceiverCallback receiver, params int[] acceptables)
        {
            if (FindReceiverInfo(receiver) == null)
                ReceiverInfos.Add(new ReceiverInfo(receiver, false, acceptables));
        }

        public void RemoveReceiver(ReceiverCallback receiver)
        {
            ReceiverInfo info = FindReceiverInfo(receiver);
            if (info != null)
                ReceiverInfos.Remove(info);
        }

        public void Send(SCMessageBase msg)
        {
            if (msg.Type == SCMessageBase.MessageType.Normal && !MessageBase.IsMustPost(msg))
                InvokeReceiver(msg);
            else
                throw new System.ArgumentException();
        }

        public void Post(SCMessageBase msg)
        {
            if (MessageBase.IsMustSend(msg))
                throw new System.ArgumentException();

            if (!Enabled || IsIgnore(msg.Id))
                return;

            switch (msg.Type)
            {
                case SCMessageBase.MessageType.Normal:
                    MsgQueue.Enqueue(msg);
                    break;
                case SCMessageBase.MessageType.Only:
                    lock (MsgQueue)
                    {
                        if (!MsgQueue.Contains(msg))
                            MsgQueue.Enqueue(msg);
                    }
                    break;
                case SCMessageBase.MessageType.OnlyUpdate:
                    lock (MsgQueue)
                    {
                        if (MsgQueue.Contains(msg))
                            MsgQueue.Remove(msg);
                        MsgQueue.Enqueue(msg);
                    }
                    break;
            }
        }

        public void Flush()
        {
            List<SCMessageBase> queues = MsgQueue.RemoveAll();

            foreach (SCMessageBase msg in queues)
                InvokeReceiver(msg);
        }

        public bool IsIgnore(int id)
        {
            return mIgnores.Contains(id);
        }
        public void AddIgnore(params int[] ids)
        {
            mIgnores.AddRange(ids.Where(id => !IsIgnore(id)));
        }
        public void RemoveIgnore(params int[] ids)
        {
            mIgnores.RemoveAll(id => ids.Contains(id));
        }
    }
}
