/*
 * Fixed-size buffer that fills in order and then overwrites the oldest slot; the indexer counts
 * from the oldest entry, so [0] is always the earliest value kept.
 */
namespace IngameDebugConsole
{
	/// <summary>
	/// Circular buffer implementation.
	/// </summary>
	public class CircularBuffer<T>
	{
		private T[] arr;
		private int index;

		public T this[int index] { get { return arr[( this.index + index ) % arr.Length]; } }
		public int Count { get; private set; }

		public CircularBuffer( int capacity ) { arr = new T[capacity]; }

		public void Add( T value )
		{
			if( Count < arr.Length )
				arr[Count++] = value;
			else
			{
				arr[index] = value;
				if( ++index >= arr.Length )
					index = 0;
			}
		}
	}
}
