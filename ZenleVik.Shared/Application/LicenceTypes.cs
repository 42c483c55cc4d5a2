namespace ZenleVik.Shared.Application
{
	/// <summary>
	/// Types of licence the product can be registered with
	/// </summary>
	public enum LicenceTypes
	{
		/// <summary>
		/// The values are set explicitly. RegistrationService.Register handles only these two, and
		/// any other value returns false.
		/// </summary>
		SingleUser = 0,
		Site = 1,
	}
}
