namespace TrSess
{
	/// <summary>
	/// The states of a dial-up connection, numbered as the native RASCONNSTATE (4 bytes).
	/// </summary>
	public enum RasConnectionState : int
	{
		OpenPort = 0,
		PortOpened,
		ConnectDevice,
		DeviceConnected,
		AllDevicesConnected,
		Authenticate,
		AuthNotify,
		AuthRetry,
		AuthCallback,
		AuthChangePassword,
		AuthProject,
		AuthLinkSpeed,
		AuthAck,
		ReAuthenticate,
		Authenticated,
		PrepareForCallback,
		WaitForModemReset,
		WaitForCallback,
		Projected,
		StartAuthentication,
		CallbackComplete,
		LogonNetwork,
		SubEntryConnected,
		SubEntryDisconnected,
		ApplySettings,
		Interactive = 0x1000,
		RetryAuthentication,
		CallbackSetByCaller,
		PasswordExpired,
		InvokeEapUI,
		Connected = 0x2000,
		Disconnected
	}
}
