// Stands in for UnityEngine.ResourceManagement (Addressables' operations): the handle of a load, yieldable and awaitable.
using System;
using System.Collections;
using System.Threading.Tasks;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
	internal sealed class Operation<T>
	{
		internal T result;
		internal bool done;
		internal bool released;
		internal Action<AsyncOperationHandle<T>> completed;
		internal readonly TaskCompletionSource<T> source = new TaskCompletionSource<T>();

		internal void Complete(T value)
		{
			result = value;
			done = true;
			source.TrySetResult(value);
			Action<AsyncOperationHandle<T>> a = completed;
			completed = null;
			if (a != null)
			{
				try { a(new AsyncOperationHandle<T>(this)); }
				catch (Exception e) { Engine.ReportError(e); }
			}
		}
	}

	public struct AsyncOperationHandle<TObject> : IEnumerator
	{
		readonly Operation<TObject> op;

		internal AsyncOperationHandle(Operation<TObject> op)
		{
			this.op = op;
		}

		internal Operation<TObject> Op { get { return op; } }

		/// <summary>
		/// A default handle gives default(TObject) here, and a released one still gives its result;
		/// Addressables throws for an invalid handle.
		/// </summary>
		public TObject Result { get { return op == null ? default(TObject) : op.result; } }
		public bool IsDone { get { return op != null && op.done; } }
		public Task<TObject> Task { get { return op.source.Task; } }

		public bool IsValid()
		{
			return op != null && !op.released;
		}

		public event Action<AsyncOperationHandle<TObject>> Completed
		{
			add
			{
				if (op.done)
					value(this);
				else
					op.completed += value;
			}
			remove { op.completed -= value; }
		}

		object IEnumerator.Current { get { return null; } }
		bool IEnumerator.MoveNext() { return op != null && !op.done; }
		void IEnumerator.Reset() { }
	}
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
	using UnityEngine.SceneManagement;

	public struct SceneInstance
	{
		internal SceneInstance(Scene scene)
		{
			Scene = scene;
		}

		public Scene Scene { get; }
	}
}
