namespace PELDEBEX.ServerCluster.Entity
{
	// Generated from CategoryTemplate.xml
	/// <summary>
	/// This object represents the properties and methods of a Category.
	///<para>
	/// Customers may use this category to organize their contacts in any way they wish.
	/// </para>
	/// </summary>
	public class CategoryBase : PELDEBEX.ServerCluster.Database.EntityDao<Category>
	{
	}
}
