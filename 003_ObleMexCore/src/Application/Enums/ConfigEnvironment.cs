namespace ObleMex.Core.Application.Enums
{
	/// <summary>
	/// Target server environments; RELEASE and Production are the only non-test entries.
	/// </summary>
	public enum ConfigEnvironment
	{
		DEV1,
		QA1,
		QA2,
		QA3,
		QA4,
		RELEASE,
		Development,
		QA,
		Staging,
		LocalDev,
		RnD,
		Production,
	}
}
