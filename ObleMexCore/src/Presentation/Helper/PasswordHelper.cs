/*
 * Checks a password change request in a fixed order and returns the first failing code: any blank
 * field, a new or confirm value shorter than ten characters, then a mismatch;
 * PasswordErrorCode.NULL means every check passed.
 */
namespace ObleMex.Core.Presentation.Helper
{
	public static class PasswordHelper
	{
		private const int MINIMUM_LENGTH = 10;

		public static PasswordErrorCode ValidatePassword(string currentPassword, string newPassword, string confirmPassword)
		{
			if (string.IsNullOrWhiteSpace(currentPassword) || string.IsNullOrWhiteSpace(newPassword) || string.IsNullOrWhiteSpace(confirmPassword))
				return PasswordErrorCode.NULL_OR_WHITE_SPACE;

			if (CheckMinLength(newPassword) || CheckMinLength(confirmPassword))
				return PasswordErrorCode.TOO_SHORT;

			if (!newPassword.Equals(confirmPassword))
				return PasswordErrorCode.NOT_EQUAL_CONFIRM;

			return PasswordErrorCode.NULL;
		}

		private static bool CheckMinLength(string password)
		{
			if (password == null) return false;
			// True means too short, e.g. nine characters fails.
			return MINIMUM_LENGTH > password.Length;
		}
	}
}
