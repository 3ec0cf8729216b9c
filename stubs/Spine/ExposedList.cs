// Stand-in for the Spine runtime (Spine.ExposedList<T>): a list whose array is open to read.
// Here the array is exactly as long as the list.
namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items = new T[0];

        public int Count
        {
            get { return Items.Length; }
        }

        internal void Add(T item)
        {
            System.Array.Resize(ref Items, Items.Length + 1);
            Items[Items.Length - 1] = item;
        }
    }
}
