/*
 * One e-mail address with its category, an extra category and a preferred flag.
 */
namespace PELDEBEX.ServerCluster.Property
{
    public class EmailAddress
    {
        public string Address { get; set; }
        public string Category { get; set; }
        public string AdditionalCategory { get; set; }
        public bool IsPreferred { get; set; }
    }
}
