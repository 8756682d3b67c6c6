namespace Telvonex.RemoteAccess.Turn
{
	////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Result from a CreatePermission message
	/// </summary>
	////////////////////////////////////////////////////////////////////////
	internal class CreatePermissionResult : TurnMessage
	{
		#region Constructors (1) 

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Initializes a new instance of the <see cref="CreatePermissionResult"/> class.
		/// </summary>
		/// <param name="isOk">if set to <c>true</c> [is ok].</param>
		////////////////////////////////////////////////////////////////////////
		public CreatePermissionResult(bool isOk)
		{
			// Only the success flag of the permission response is kept here; no attributes of that
			// response survive in this object.
			IsOk = isOk;
		}

		#endregion Constructors 

		#region Properties (1) 

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets a value indicating whether this instance is ok.
		/// </summary>
		/// <value><c>true</c> if this instance is ok; otherwise, <c>false</c>.</value>
		////////////////////////////////////////////////////////////////////////
		public bool IsOk { get; }

		#endregion Properties 
	}
}
