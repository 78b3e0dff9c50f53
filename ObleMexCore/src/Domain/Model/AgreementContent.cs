/*
 * Holds an agreement's text with its date and version, all as strings.
 */
namespace ObleMex.Core.Domain.Model
{
    public class AgreementContent
    {
        public string Date { get; set; }
        public string Version { get; set; }
        public string Content { get; set; }
    }
}
