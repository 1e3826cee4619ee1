namespace PELDEBEX.ServerCluster.Entity
{
    // Generated from CompanyTemplate.xml
    /// <summary>
    /// Company class represents company information.
    ///<para>
    /// Each user has collection of many companies which can be used as Account (real company or household), Contact and Lead. Concrete example
    /// if you want to pass a list of contacts you will return a list of contacts. When creating data though note that you will not
    /// use this type rather you will use the sub-classes (Account, Contact, Lead, MyCompany).
    /// </para>
    ///</summary>
    public class CompanyBase : PELDEBEX.ServerCluster.Database.EntityDao<Company>
    {
    }
}
