/*
 * Holds one value of a doubly linked list with links to the next and previous nodes; both links
 * start null and only code inside the assembly can set them, since Next and Prev are internal.
 */
namespace IUW
{
    internal class DoubleLinkedListNode<T>
    {
        private DoubleLinkedListNode<T> next;
        private DoubleLinkedListNode<T> prev;
        private T itemValue;

        internal DoubleLinkedListNode<T> Next
        {
            get { return next; }
            set { next = value; }
        }

        internal DoubleLinkedListNode<T> Prev
        {
            get { return prev; }
            set { prev = value; }
        }

        public T ItemValue
        {
            get { return itemValue; }
            set { itemValue = value; }
        }

        public DoubleLinkedListNode(T itemValue)
        {
            this.itemValue = itemValue;
        }
    }
}
