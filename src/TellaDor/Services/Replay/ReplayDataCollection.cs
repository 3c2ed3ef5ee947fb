/*
 * Holds one recorder's sparse keyframes by frame index and expands them into a dense timeline with
 * one entry per frame, which players then read by index.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayDataCollection<T> where T : ReplayBaseData
    {
        private Dictionary<int, T> loadCollection;
        private List<T> timeLine;

        public ReplayDataCollection()
        {
            loadCollection = new Dictionary<int, T>();
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate frame index.
        /// </summary>
        public void Add(int index, T data)
        {
            loadCollection.Add(index, data);
        }

        public T Get(int index)
        {
            return timeLine[index];
        }

        public void GetCurrentAndNext(int time, out T current, out T next)
        {
            int currentTime = time;
            // At the last entry, next equals current, so playback never reads past the end.
            int nextTime = time + 1 >= timeLine.Count ? time : time + 1;

            current = timeLine[currentTime];
            next = timeLine[nextTime];
        }

        /// <summary>
        /// Requires at least one keyframe and walks the keys in the dictionary's enumeration order,
        /// which it expects to be ascending frame order. Example with keys 0 and 10 and lastIndex
        /// 12: frames 0 to 9 interpolate from the data at 0 toward the data at 10 over a span of
        /// 10, and from frame 10 on both ends are the data at 10.
        /// </summary>
        public void FinishTimeline(int lastIndex)
        {
            timeLine = new List<T>(lastIndex + 1);
            List<int> keys = loadCollection.Keys.ToList<int>();

            int index = 0;
            int minFrame = keys[index];
            T currentData = loadCollection[minFrame];
            for (int frame = 0; frame <= lastIndex; frame++)
            {
                if (frame == minFrame)
                {
                    currentData = loadCollection[minFrame];
                    if (index + 1 < keys.Count)
                    {
                        minFrame = keys[++index];
                    }
                }

                int previusFrame = keys[index != 0 ? index - 1 : 0];
                float interpolateValue = MathUtils.Scale(frame, previusFrame, minFrame, 0, 1);

                T newData = currentData.Interpolate(currentData, loadCollection[minFrame], interpolateValue, minFrame - previusFrame) as T;
                timeLine.Add(newData);
            }
        }

        /// <summary>
        /// Returns the last key in the dictionary's enumeration order.
        /// </summary>
        public int GetLastValidIndex()
        {
            return loadCollection.Last().Key;
        }

        public void Destroy()
        {
            foreach (var d in loadCollection.Values)
            {
                d.Clear();
            }

            foreach (var d in timeLine)
            {
                d.Clear();
            }

            loadCollection.Clear();
            timeLine.Clear();

            loadCollection = null;
            timeLine = null;
        }
    }
}
