using System;

namespace Platform
{
	public interface IStat<T> where T : IComparable
	{
		string Id { get; }
		T Value { get; }
		T Add(T add);
		void Reset();
		void Submit();
	}
}
