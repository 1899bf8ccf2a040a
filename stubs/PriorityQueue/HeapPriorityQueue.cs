// Stand-in for BlueRaja's old Priority_Queue API (IPriorityQueueNode, HeapPriorityQueue<T>): an adapter over the OptimizedPriorityQueue package's SimplePriorityQueue.
namespace Priority_Queue
{
	public interface IPriorityQueueNode
	{
		double Priority { get; set; }
		long InsertionIndex { get; set; }
		int QueueIndex { get; set; }
	}

	public sealed class HeapPriorityQueue<T> where T : IPriorityQueueNode
	{
		readonly SimplePriorityQueue<T, double> mQueue = new SimplePriorityQueue<T, double>();

		/// <summary>
		/// maxNodes is ignored and the queue grows freely, unlike the library, whose heap holds at
		/// most that many nodes.
		/// </summary>
		public HeapPriorityQueue(int maxNodes)
		{
		}

		public int Count
		{
			get { return mQueue.Count; }
		}

		public void Enqueue(T node, double priority)
		{
			node.Priority = priority;
			mQueue.Enqueue(node, priority);
		}

		public void UpdatePriority(T node, double priority)
		{
			node.Priority = priority;
			mQueue.UpdatePriority(node, priority);
		}

		public T Dequeue()
		{
			return mQueue.Dequeue();
		}
	}
}
