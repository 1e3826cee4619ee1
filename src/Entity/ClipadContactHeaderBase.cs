namespace PELDEBEX.ServerCluster.Entity
{
	// Generated from ClipadContactHeaderTemplate.xml
	/// <summary>
	/// This object represents the properties and methods of a ClipadContactHeader.
	/// </summary>
	public class ClipadContactHeaderBase : PELDEBEX.ServerCluster.Database.EntityDao<ClipadContactHeader>
	{
	}
}
