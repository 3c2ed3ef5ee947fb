/*
 * Spreads deferred work over frames. Callers enqueue actions under a priority into either the main
 * queues or the separate probe queues. An Execute coroutine started by Initialize runs up to
 * itemsPerFrame main actions and one probe action each frame, always taking high before medium
 * before low. Release stops that coroutine before dropping the queues, so Initialize must run
 * before any Enqueue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core.CullingSystem
{
    public class CullingQueue : MonoBehaviour
    {
        /// <summary>
        /// Number of main-queue dequeues attempted per frame; with 5 and only 3 items waiting, the
        /// other 2 attempts find nothing and do nothing.
        /// </summary>
        [SerializeField] private int itemsPerFrame = 5;
    
        private Dictionary<Priority, Queue<QueueItem>> queues = new Dictionary<Priority, Queue<QueueItem>>();
        private Dictionary<Priority, Queue<QueueItem>> reflectionQueues = new Dictionary<Priority, Queue<QueueItem>>();
    
        public void Initialize()
        {
            foreach (var priority in System.Enum.GetValues(typeof(Priority)))
            {
                queues.Add((Priority) priority, new Queue<QueueItem>());
                reflectionQueues.Add((Priority) priority, new Queue<QueueItem>());
            }

            StartCoroutine(Execute());
        }

        public void Release()
        {
            // The coroutine is stopped first so it never reads the queues after they are set to
            // null.
            StopAllCoroutines();

            foreach (var priority in System.Enum.GetValues(typeof(Priority)))
            {
                queues[(Priority) priority].Clear();
                reflectionQueues[(Priority) priority].Clear();

                queues[(Priority) priority] = null;
                reflectionQueues[(Priority) priority] = null;
            }

            queues.Clear();
            reflectionQueues.Clear();

            queues = null;
            reflectionQueues = null;
        }

        public void Enqueue(object owner, System.Action action, Priority priority)
        {
            QueueItem item = new QueueItem(owner, action);

            // An equal item already waiting at this priority is left in place and keeps its
            // position in line.
            if (AlreadyEnqueued(queues, priority, item))
            {
                return;
            }

            // Otherwise any equal item waiting at another priority is removed first, so
            // re-enqueueing under a new priority moves the item rather than duplicating it.
            ClearItem(queues, item);
            EnqueueItemAt(queues, item, priority);
        }

        public void EnqueueProbe(object owner, System.Action action, Priority priority)
        {
            QueueItem item = new QueueItem(owner, action);

            if (AlreadyEnqueued(reflectionQueues, priority, item))
            {
                return;
            }

            ClearItem(reflectionQueues, item);
            EnqueueItemAt(reflectionQueues, item, priority);
        }

        private bool AlreadyEnqueued(Dictionary<Priority, Queue<QueueItem>> queueToUse, Priority priority, QueueItem item)
        {
            return queueToUse[priority].Contains(item);
        }

        void EnqueueItemAt(Dictionary<Priority, Queue<QueueItem>> queueToUse, QueueItem item, Priority priority)
        {
            queueToUse[priority].Enqueue(item);
        }

        QueueItem Dequeue(Dictionary<Priority, Queue<QueueItem>> queueToUse)
        {
            // Returns null when all three priorities are empty, which Execute's null-conditional
            // call treats as no work.
            return DequeueFrom(queueToUse, Priority.HIGH) ?? DequeueFrom(queueToUse, Priority.MEDIUM) ??
                   DequeueFrom(queueToUse, Priority.LOW);
        }

        QueueItem DequeueFrom(Dictionary<Priority, Queue<QueueItem>> queueToUse, Priority priority)
        {
            if (queueToUse[priority].Count > 0)
            {
                return queueToUse[priority].Dequeue();
            }

            return null;
        }

        void ClearItem(Dictionary<Priority, Queue<QueueItem>> queueToUse, QueueItem item)
        {
            ClearItemFrom(queueToUse, item, Priority.HIGH);
            ClearItemFrom(queueToUse, item, Priority.MEDIUM);
            ClearItemFrom(queueToUse, item, Priority.LOW);
        }

        void ClearItemFrom(Dictionary<Priority, Queue<QueueItem>> queueToUse, QueueItem item, Priority priority)
        {
            queueToUse[priority].RemoveItem(item);
        }

        IEnumerator Execute()
        {
            while (true)
            {
                for (int loop = 0; loop < itemsPerFrame; loop++)
                {
                    Dequeue(queues)?.Action.Invoke();
                }

                // At most one probe action runs per frame, regardless of itemsPerFrame.
                Dequeue(reflectionQueues)?.Action.Invoke();

                yield return null;
            }
        }
    }
}
