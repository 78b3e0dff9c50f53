namespace ObleMex.Core.Presentation.Helper
{
	/// <summary>
	/// Result of PasswordHelper.ValidatePassword; NULL means no error.
	/// </summary>
	public enum PasswordErrorCode
	{
		NULL,
		NULL_OR_WHITE_SPACE,
		TOO_SHORT,
		NOT_EQUAL_CONFIRM
	}
}
