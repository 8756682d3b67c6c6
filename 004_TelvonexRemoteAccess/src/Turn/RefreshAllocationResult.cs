namespace Telvonex.RemoteAccess.Turn
{
	////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Response data to a RefreshAllocation request.
	/// </summary>
	////////////////////////////////////////////////////////////////////////
	internal class RefreshAllocationResult : TurnMessage
	{
		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Initializes a new instance of the <see cref="RefreshAllocationResult"/> class.
		/// </summary>
		/// <param name="lifetime">The lifetime.</param>
		////////////////////////////////////////////////////////////////////////
		public RefreshAllocationResult(int lifetime)
		{
			// A lifetime of 0 means the allocation was deleted, as with a refresh that sends
			// DeleteAllocation.Attribute.
			Lifetime = lifetime;
		}

		#region Properties (1) 

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the lifetime (in seconds).
		/// </summary>
		/// <remarks>Note that this value will be 0 if a delete allocation is performed</remarks>
		////////////////////////////////////////////////////////////////////////
		public int Lifetime { get; private set; }

		#endregion Properties 
	}
}
