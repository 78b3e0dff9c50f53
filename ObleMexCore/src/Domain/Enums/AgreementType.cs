namespace ObleMex.Core.Domain.Enums;

/// <summary>
/// The trailing comments give the meaning: required, optional, and inform-only (notice without a
/// choice).
/// </summary>
public enum AgreementType
{
    REQUIRED,   // 필수
    OPTIONAL,   // 선택
    INFORM      // 고지
}
