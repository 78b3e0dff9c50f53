/*
 * Names configuration environments: one development, four QA and one release.
 */
namespace ObleMex.Core.Application.Enums
{
	public enum ConfigEnvironment
	{
		DEV1,
		QA1,
		QA2,
		QA3,
		QA4,
		RELEASE,
	}
}
