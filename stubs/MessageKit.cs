// Stand-in for Prime31's MessageKit: observers by message id, with no arguments or with two. post
// calls them in the order they were added, over a copy of the list, so an observer may remove itself.
using System;
using System.Collections.Generic;

namespace Prime31.MessageKit
{
    public static class MessageKit
    {
        static Dictionary<int, List<Action>> observers = new Dictionary<int, List<Action>>();

        public static void addObserver(int messageType, Action handler)
        {
            if (!observers.ContainsKey(messageType)) observers[messageType] = new List<Action>();
            observers[messageType].Add(handler);
        }

        public static void removeObserver(int messageType, Action handler)
        {
            if (observers.ContainsKey(messageType)) observers[messageType].Remove(handler);
        }

        public static void post(int messageType)
        {
            if (observers.ContainsKey(messageType)) foreach (var handler in observers[messageType].ToArray()) handler();
        }
    }

    public static class MessageKit<T, U>
    {
        static Dictionary<int, List<Action<T, U>>> observers = new Dictionary<int, List<Action<T, U>>>();

        public static void addObserver(int messageType, Action<T, U> handler)
        {
            if (!observers.ContainsKey(messageType)) observers[messageType] = new List<Action<T, U>>();
            observers[messageType].Add(handler);
        }

        public static void removeObserver(int messageType, Action<T, U> handler)
        {
            if (observers.ContainsKey(messageType)) observers[messageType].Remove(handler);
        }

        public static void post(int messageType, T first, U second)
        {
            if (observers.ContainsKey(messageType)) foreach (var handler in observers[messageType].ToArray()) handler(first, second);
        }
    }
}
