/*
 * A singly linked FIFO queue. _current is the element being processed and _last is the tail. Add
 * on an empty queue starts processing at once; otherwise it only appends. A subclass must call
 * ProcessNext when it finishes the current element, which moves on and starts the next one, if
 * any.
 */
using UnityEngine;

namespace com.calroRix.VkUnityPlugin {
    /// <summary>
    /// Works through added elements one at a time, first in first out.
    /// </summary>
    public abstract class QueueWorker<T> : MonoBehaviour {
        public class Node {
            public T Element;
            public Node NextElement;
        }

        protected Node _current;
        Node _last;

        public void Add(T element) {
            Node n = new Node { Element = element };
            if (_current == null) {
                _current = _last = n;
                StartProcessing();
            } else {
                _last.NextElement = n;
                _last = n;
            }
        }

        protected abstract void StartProcessing();

        /// <summary>
        /// Needs a current element: called on an empty queue, it dereferences null.
        /// </summary>
        protected void ProcessNext() {
            _current = _current.NextElement;
            if (_current != null) {
                StartProcessing();
            }
        }
    }
}
