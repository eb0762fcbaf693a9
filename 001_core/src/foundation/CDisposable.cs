using System;

namespace core.foundation {
	/// <summary>
	/// Base class abstraction for participating in the Dispose pattern to support IDisposable compatible disposing for .NET COM objects.
	/// </summary>
	public abstract class CDisposable : IDisposable {
		private bool m_disposed;

		/// <summary>
		/// Constructor
		/// </summary>
		protected CDisposable() {}

		/// <summary>
		/// Releases all memory and other resources consumed by this <see cref="CDisposable"/> object.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			// This stops a subclass finalizer from running Dispose(false) after an explicit
			// Dispose.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Frees all managed and unmanaged objets if aDisposing is set to true and only unmanaged objects if aDisposing is set to false.
		/// </summary>
		/// <param name="aDisposing">pass true to free both managed and unmanaged objects, pass false to free only unmanaged objects.</param>
		protected virtual void Dispose(bool aDisposing) {
			// Repeated calls return here, so each Free method runs at most once after a successful
			// dispose.
			if(m_disposed) {
				return;
			}

			// free managed objects
			if(aDisposing) {
				FreeManagedObjects();
			}

			// free unmanaged objects
			FreeUnManagedObjects();
			// The flag is set only after both steps return, so if either one throws, a later
			// Dispose call runs both steps again.
			m_disposed = true;
		}

		/// <summary>
		/// Method for freeing managed objects, e.g. calling Dispose on objects that are IDisposable.
		/// Only called when Dispose(bool) is called with aDisposing set to true.
		/// </summary>
		protected virtual void FreeManagedObjects() {}

		/// <summary>
		/// Method for freeing unmanaged objects.
		/// Overload this method instead of overloading Dispose() for best safety.
		/// Called from Dispose(bool) regardless of the value of aDisposing.
		/// When implementing please remember to call your base classes FreeUnManagedObjects as well (if you override any of the FreeXXXObject methods instead of Dispose(bool) directly.
		/// </summary>
		protected virtual void FreeUnManagedObjects() {}
	}
}
