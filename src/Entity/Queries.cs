/*
 * Collects the T-SQL used by the server cluster as string fields on nested classes, one class per
 * table or sync feature; nothing here runs a query. Callers bind the named parameters each text
 * expects (@userId, @companyId, @categoryId and so on) and, where a text holds {0}, must
 * substitute an id list before sending it. The statements share one data model: rows are
 * soft-deleted through IsRemoved, links between records are EntityRelation and PropertyRelation
 * rows typed by Type, LeftType and RightType, and sharing lives in SharedEntity. The index texts
 * form a cycle: the ListAllRequiredIndex... texts find rows with RequireReIndex = 1,
 * UpdateIndexField clears the flag after indexing, and SetReIndexFlag or the
 * UpdateXxxIndexUpdateBy... batches set flags again on a record and on the Email, Calendar and
 * Document rows reached from it.
 */
using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Entity
{
    /// <summary>
    /// Holds no state; it only groups the nested classes. Several groups reuse member names such as
    /// UpdateIndexField, SetReIndexFlag and UpdateEmailIndexUpdateByCategoryIdQuery with different
    /// SQL, so a caller must pick the group that matches the table it is changing, e.g.
    /// Queries.Contact.SetReIndexFlag for a Contact row.
    /// </summary>
    public class Queries
    {
        /// <summary>
        /// Category queries: loading categories by owner, by share, by parent or by company, and
        /// the index bookkeeping for categories and for documents reached through them. Parent and
        /// child are linked by EntityRelation rows with Type 'Membership', Category on both sides
        /// and the parent on the left.
        /// </summary>
        public class Category
        {


            #region Category
            public static readonly string CategoriesFromBusinessQuery = @"
                SELECT E.LeftId CompanyId, E.RightId CategoryId1, E.RightId2 CategoryId2, 
                        F.*
FROM 
(SELECT r1.LeftId, r2.RightId, r2.RightId2
FROM 
EntityRelation r1
left join 
EntityRelation r2
on r1.RightId = r2.RightId
WHERE r1.LeftType = 'Company' AND r1.RightType = 'Category' AND r1.IsRemoved =0 AND r1.Type = 'Business' 
AND r2.LeftType = 'Category' AND r2.Type = 'Membership' AND r2.IsRemoved =0
AND r1.LeftId = @companyId) E
join
(Select C.* From Category C, EntityRelation E
Where E.LeftType='Company' And E.RightType='Category' And E.IsRemoved=0 And E.Type='Business'
And C.IsRemoved=0 And C.Id = E.RightId And
E.LeftId=@companyId
) F
ON F.Id = E.RightId

                ";

            public static readonly string LoadAllCategoriesByUserId = @"
                SELECT * FROM Category WHERE UserId = @OwnerId AND IsRemoved = 0";

            public static readonly string LoadSharedCategoriesByUserId = @"
                SELECT DISTINCT C.* FROM Category C, SharedEntity S
                WHERE S.UserId = @OwnerId AND S.EntityType = 'Category' AND S.IsRemoved = 0
                        AND SET::CategoryId.IndexOf(C.Id) > -1 AND C.IsRemoved = 0";

            public static readonly string LoadAllFromParentId = @"
                SELECT c.* FROM Category c, EntityRelation r
                WHERE c.Id = r.RightId AND r.TYPE = 'Membership' AND r.LeftType = 'Category' 
                        AND r.RightType = 'Category' AND r.IsRemoved = 0 AND c.IsRemoved = 0
                        AND r.LeftId = @parentId";
            #endregion

            #region Index
            /// <summary>
            /// Returns every live category with all columns and no owner filter, the full set as
            /// opposed to the flagged subset from ListAllRequiredIndexCategoriesQuery.
            /// </summary>
            public static readonly string ListAllCategoriesQuery = @"       
                SELECT * FROM Category WHERE IsRemoved=0";

            /// <summary>
            /// Returns the live categories waiting for indexing. A category enters this set through
            /// SetReIndexFlag and leaves it through UpdateIndexField, which writes RequireReIndex =
            /// 0.
            /// </summary>
            public static readonly string ListAllRequiredIndexCategoriesQuery = @"
                SELECT * FROM Category WHERE IsRemoved=0 AND RequireReIndex = 1";

            public static readonly string CategoryDirectChildrenQuery = @"
                SELECT r.RightId AS Id 
                FROM EntityRelation r
                WHERE r.TYPE = 'Membership' AND r.LeftType = 'Category' AND r.RightType = 'Category' AND r.IsRemoved = 0 AND r.LeftId = @categoryId";

            public static readonly string ChildCategoryIdFromParentIdQuery = @"
                SELECT c.Id FROM Category c, EntityRelation r
                WHERE c.Id = r.RightId AND r.TYPE = 'Membership' AND r.LeftType = 'Category' 
                        AND r.RightType = 'Category' AND r.IsRemoved = 0 AND c.IsRemoved = 0
                        AND r.LeftId = @parentId";

            public static readonly string GetDefaultPublicCategories = @"
                Select Id From Category 
                Where IsRemoved=0 And UserId=@UserId And (Name='" + Entity.Category.ContactSystemCategoryName + @"'
                OR Name='" + Entity.Category.CompanySystemCategoryName + @"')
            ";


            public static readonly string UpdateIndexField = @"
                UPDATE Category SET IndexUpdate = @IndexUpdate, RequireReIndex = 0, IndexUpdateTime=CURRENT_TIMESTAMP
                WHERE Id = @Id";
            /// <summary>
            /// Queues a category for indexing by setting RequireReIndex and RequireCheckReIndex and
            /// blanking Revision, so ListAllRequiredIndexCategoriesQuery picks it up. It matches by
            /// Id only, so it also flags a removed category, which the list query then skips
            /// through its IsRemoved = 0 test.
            /// </summary>
            public static readonly string SetReIndexFlag = @"
                UPDATE Category
                SET RequireReIndex = 1, RequireCheckReIndex = 1, Revision = ''
                WHERE Id = @Id";
            /// <summary>
            /// Finds ids present in CategoryIndex that no longer match a live Category row, whether
            /// the category is removed or its row is absent. GROUP BY Id returns each such id once
            /// even when CategoryIndex holds several rows for it.
            /// </summary>
            public static string ListAllRequiredDeletedCategoriesQuery = @"
                SELECT Id FROM CategoryIndex 
                WHERE Id NOT IN
                (
                    SELECT Id FROM Category WHERE IsRemoved=0
                ) GROUP BY Id
                ";

            public static string UpdateDocumentIndexUpdateByCategoryIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Document SET UpdateIndex = 1
                WHERE Id IN (
                                SELECT D.Id
                                FROM 
                                    Document D
                                LEFT JOIN EntityRelation ER
                                ON ER.LeftId=(CASE WHEN D.EntityType='Contact' THEN D.EntityId END)
                                    AND (ER.RightType='Company' AND ER.Type <> 'Reference')
                                    AND ER.IsRemoved=0
                                WHERE D.EntityType='Contact' AND (
                                    D.EntityId IN (
                                                            SELECT Id 
                                                            FROM Contact C, EntityRelation r
                                                            WHERE 
																r.LeftType = 'Contact' AND r.RightType = 'Category'
																AND r.IsRemoved = 0
																AND r.RightId = @categoryId
																AND r.LeftId=C.Id
														  )
                                    OR (ER.LeftId IN (
                                                            SELECT Id 
                                                            FROM Contact C, EntityRelation r
                                                            WHERE 
																r.LeftType = 'Contact' AND r.RightType = 'Category'
																AND r.IsRemoved = 0
																AND r.RightId = @categoryId
																AND r.LeftId=C.Id
													     )
									    AND D.EntityType='Company'
									)                                    
                                )
                                UNION
                                 SELECT D.Id
                                FROM 
                                    Document D
                                LEFT JOIN EntityRelation ER
                                ON ER.LeftId=(CASE WHEN D.EntityType='Contact' THEN D.EntityId END)
                                    AND (ER.RightType='Company' AND ER.Type <> 'Reference')
                                    AND ER.IsRemoved=0
                                WHERE D.EntityType='Contact' AND 
									(
										D.EntityId IN (SELECT RightId 
                                                                    FROM EntityRelation
                                                                    WHERE Type='Link' AND LeftType='Contact' AND RightType='Contact'
                                                                    AND LeftId IN (SELECT Id 
                                                                                    FROM Contact C, EntityRelation r
                                                                                    WHERE 
																						r.LeftType = 'Contact' AND r.RightType = 'Category'
																						AND r.IsRemoved = 0
																						AND r.RightId = @categoryId
																						AND r.LeftId=C.Id
                                                                                )
                                                                    AND IsRemoved=0)
                                        OR RightId IN (SELECT RightId 
                                                                    FROM EntityRelation
                                                                    WHERE Type='Link' AND LeftType='Contact' AND RightType='Contact'
                                                                    AND LeftId IN (SELECT Id 
                                                                                    FROM Contact C, EntityRelation r
                                                                                    WHERE 
																						r.LeftType = 'Contact' AND r.RightType = 'Category'
																						AND r.IsRemoved = 0
																						AND r.RightId = @categoryId
																						AND r.LeftId=C.Id
                                                                                )
                                                                    AND IsRemoved=0)
									)OR
									(ER.LeftId IN  (Select RightId 
                                                                    FROM EntityRelation
                                                                    WHERE Type='Link' AND LeftType='Contact' AND RightType='Contact'
                                                                    AND LeftId IN (SELECT Id 
                                                                                    FROM Contact C, EntityRelation r
                                                                                    WHERE 
																						r.LeftType = 'Contact' AND r.RightType = 'Category'
																						AND r.IsRemoved = 0
																						AND r.RightId = @categoryId
																						AND r.LeftId=C.Id
                                                                                )
                                                                    AND IsRemoved=0) AND
											D.EntityType='Company'
									)
                                    OR 
                                        (ER.LeftId IN (
                                            SELECT Id 
                                            FROM Contact C, EntityRelation r
                                            WHERE 
												r.LeftType = 'Contact' AND r.RightType = 'Category'
												AND r.IsRemoved = 0
												AND r.RightId = @categoryId
												AND r.LeftId=C.Id
											)
                                        AND D.EntityType='Company')
                                    OR
                                        (D.EntityType='Project' AND 
                                            D.EntityId IN (
                                                            SELECT RightId FROM EntityRelation WHERE Type='Member' AND RightType='Project' AND
                                                            LeftId IN (
                                                                        SELECT EntityId FROM SharedEntity WHERE UserId=@userId 
                                                                        AND SET::CategoryId.IndexOf(@categoryId) > -1 AND EntityType = 'Project'
                                                                        AND IsRemoved=0
                                                                    )
                                                            AND IsRemoved=0
                                                          )
                                        )
                    )
                ";
            #endregion
        }

        /// <summary>
        /// Company queries: loads by id or id list, per-user listings of owned and shared companies
        /// with their default email and address, sharing lookups, and the index batches that flag a
        /// company's emails, calendar items and documents. A company's emails and post addresses
        /// hang off PropertyRelation rows whose RightType names the target table.
        /// </summary>
        public class Company
        {
            #region Loading
            /// <summary>
            /// Loads one company with its IM accounts, default email, default post address, and the
            /// LeftId of any live Company-to-Company relation ending at it as CompanySystemId. The
            /// WHERE tests keep a row when a relation is absent or its target is the default: with
            /// address relations to A (default) and B, the B row has PR.RightId set but a NULL
            /// PA.FullAddress and is dropped, leaving A's row; with no address relation PR.RightId
            /// is NULL and the row passes with empty address columns. Each extra IM account or link
            /// relation adds a row. Company.IsRemoved is not tested.
            /// </summary>
            public const string CompanyFromCompanyIdQuery = @"
                    SELECT C.Id, C.Name, C.IsDisabled, C.Homepage Website, C.IsPurchased, C.Priority,I.Skype,
                           I.Facebook, I.Twitter, I.LinkedIn, EM.Email, C.OwnerId,
                           LinkER.LeftId CompanySystemId, PA.FullAddress, PA.Id 'PostAddressId', PA.Street1, PA.Street2,
                           PA.Street3, PA.Street4, PA.City, PA.Region, PA.Zip, PA.Country, PA.Label, PA.IsDefault, 
                           C.IsPurchased, C.Priority, C.LastActivityTime
                    FROM Company C
                        LEFT JOIN IMAccount I ON I.EntityType = 'Company' AND I.EntityId = C.Id
                        LEFT JOIN PropertyRelation P ON P.LeftId=C.Id AND P.LeftType = 'Company' AND P.RightType = 'EmailAddress' AND P.IsRemoved=0
                        LEFT JOIN EmailAddress EM ON P.RightId = EM.Id AND EM.IsDefault = 1
                        LEFT JOIN PropertyRelation PR ON PR.LeftId=C.Id AND PR.LeftType = 'Company' AND PR.RightType = 'PostAddress' AND PR.IsRemoved=0
                        LEFT JOIN PostAddress PA ON PR.RightId = PA.Id AND PA.IsDefault = 1
                        LEFT JOIN EntityRelation LinkER ON LinkER.RightId = C.Id AND LinkER.IsRemoved=0 AND
                            LinkER.LeftType='Company' AND LinkER.RightType='Company'
                    WHERE C.Id=@companyId AND (P.RightId is null or EM.Email is NOT null) AND
                    (PR.RightId is null or PA.FullAddress is NOT null)
            ";


            public const string CompanyNameFromContactIdQuery = @"Select C.Name From EntityRelation E
                LEFT JOIN Company C
                ON E.LeftType='Company' AND E.LeftId=C.Id
                Where Type='Business' AND LeftType='Company' AND RightType='Contact'
                AND RightId=@contactId AND E.IsRemoved=0 AND C.IsRemoved=0";


            /// <summary>
            /// Batch form of CompanyFromCompanyIdQuery with the same joins, filters and row
            /// multiplication, plus LastActivityTime. {0} must be replaced with a comma-separated
            /// list of id literals before execution; an empty replacement leaves IN() with nothing
            /// inside, which SQL Server rejects.
            /// </summary>
            public const string CompanyFromIdsQuery = @"
                   SELECT C.Id, C.Name, C.IsDisabled, C.Homepage Website, C.IsPurchased, C.Priority, C.LastActivityTime,
                            I.Skype, I.Facebook, I.Twitter, I.LinkedIn, EM.Email, C.OwnerId,
                            LinkER.LeftId CompanySystemId, PA.FullAddress,PA.Id 'PostAddressId', PA.Street1, PA.Street2,
                            PA.Street3, PA.Street4, PA.City, PA.Region, PA.Zip, PA.Country, PA.Label, PA.IsDefault
                    FROM Company C
                        LEFT JOIN IMAccount I ON I.EntityType = 'Company' AND I.EntityId = C.Id
                        LEFT JOIN PropertyRelation P ON P.LeftId=C.Id AND P.LeftType = 'Company' AND P.RightType = 'EmailAddress' AND P.IsRemoved=0
                        LEFT JOIN EmailAddress EM ON P.RightId = EM.Id AND EM.IsDefault = 1
                        LEFT JOIN PropertyRelation PR ON PR.LeftId=C.Id AND PR.LeftType = 'Company' AND PR.RightType = 'PostAddress' AND PR.IsRemoved=0
                        LEFT JOIN PostAddress PA ON PR.RightId = PA.Id AND PA.IsDefault = 1
                        LEFT JOIN EntityRelation LinkER ON LinkER.RightId = C.Id AND LinkER.IsRemoved=0 AND
                                    LinkER.LeftType='Company' AND LinkER.RightType='Company'
                     WHERE C.Id IN({0}) AND (P.RightId is null or EM.Email is NOT null) AND
                    (PR.RightId is null or PA.FullAddress is NOT null)
            ";
            #endregion

            #region ListingAllCompanies / AllCompanyEmailProperties
            public const string LoadAllCompaniesByUserId = @"SELECT Id INTO #Company FROM Company 
                WHERE  OwnerId = @userId AND IsRemoved = 0

                SELECT C.Id, C.Name, C.IsDisabled, C.Homepage Website, C.OwnerId, I.Skype, I.Facebook, I.Twitter,
                       I.LinkedIn, E.Email, LinkER.LeftId CompanySystemId, P.FullAddress,
                       P.Id PostAddressId, P.Street1, P.Street2, P.Street3, P.Street4, P.City, P.Region,
                       P.Zip, P.Country, P.Label, P.IsDefault, C.IsPurchased, C.Priority, C.LastActivityTime
                FROM  Company C
                LEFT JOIN IMAccount I ON I.EntityType = 'Company' AND I.EntityId = C.Id
                LEFT JOIN PropertyRelation EmailPR ON EmailPR.LeftId=C.Id AND EmailPR.LeftType = 'Company' 
                            AND EmailPR.RightType = 'EmailAddress' AND EmailPR.IsRemoved=0
                LEFT JOIN EmailAddress E ON EmailPR.RightId = E.Id AND E.IsDefault = 1
                LEFT JOIN PropertyRelation PostAddressPR ON PostAddressPR.LeftId=C.Id AND PostAddressPR.LeftType = 'Company'
                            AND PostAddressPR.RightType = 'PostAddress' AND PostAddressPR.IsRemoved=0
                LEFT JOIN PostAddress P ON PostAddressPR.RightId = P.Id AND P.IsDefault = 1
                LEFT JOIN EntityRelation LinkER ON LinkER.RightId = C.Id  AND LinkER.IsRemoved=0 AND
                            LinkER.LeftType='Company' AND LinkER.RightType='Company'
                WHERE (EmailPR.RightId IS NULL OR E.Email IS NOT NULL)
                    AND (PostAddressPR.RightId IS NULL OR P.FullAddress IS NOT NULL) 
                    AND C.Id IN
                    (
                        SELECT * FROM #Company
                    )
                DROP TABLE #Company";

            public const string LoadAllCompanyEmailPropertyByUserId = @"Select E.*, PR.LeftId EntityId From PropertyRelation PR
                Left Join EmailAddress E
                On PR.RightId = E.Id
                INNER Join Company C
                ON PR.LeftId = C.Id
                Where PR.IsRemoved = 0 And E.IsRemoved = 0 And Pr.LeftType='Company' And PR.RightType='EmailAddress' And
                C.IsRemoved=0 and C.OwnerId=@userId
                ";

            public const string LoadAllSharedCompanyEmailPropertyByUserId = @"Select E.*, PR.LeftId EntityId From PropertyRelation PR
                Left Join EmailAddress E
                On PR.RightId = E.Id
                INNER Join SharedEntity S
                ON PR.LeftId = S.EntityId
                Where PR.IsRemoved = 0 And E.IsRemoved = 0 And Pr.LeftType='Company' And PR.RightType='EmailAddress' And
                S.IsRemoved=0 And S.UserId=@userId And S.EntityType='Company'
                ";

            public const string LastModifiedCompaniesFromOwnerByNumber = @"
                SELECT Distinct C.Id , C.ModifiedOn
                FROM Company C, SharedEntity R
                WHERE C.Id=R.Entityid AND R.Userid=@userId AND R.Entitytype='Company' AND R.IsRemoved=0
                UNION
                SELECT C.Id , C.ModifiedOn
                FROM Company C
                WHERE C.OwnerId=@userId AND C.IsRemoved=0
                ORDER BY ModifiedOn DESC";

            public static readonly string LoadAllSharedCompaniesByUser = @"SELECT Id INTO #Company FROM Company C
                WHERE OwnerId=@userId AND IsRemoved = 0	
                UNION
                SELECT C.Id FROM SharedEntity R
                LEFT JOIN Company C ON EntityId = C.Id WHERE R.Userid=@userId 
                AND R.Entitytype='Company' AND R.IsRemoved = 0
                

                SELECT Distinct C.Id, C.Name, C.IsDisabled, C.Homepage Website, C.OwnerId, I.Skype, I.Facebook,
                       I.Twitter, I.LinkedIn, E.Email, LinkER.LeftId CompanySystemId, P.FullAddress,
                       P.Id PostAddressId, P.Street1, P.Street2, P.Street3, P.Street4, P.City, P.Region,
                       P.Zip, P.Country, P.Label, P.IsDefault,C.IsPurchased, C.Priority, C.LastActivityTime
                FROM  Company C
                LEFT JOIN IMAccount I ON I.EntityType = 'Company' AND I.EntityId = C.Id
                LEFT JOIN PropertyRelation EmailPR ON EmailPR.LeftId=C.Id AND EmailPR.LeftType = 'Company' 
                            AND EmailPR.RightType = 'EmailAddress' AND EmailPR.IsRemoved=0
                LEFT JOIN EmailAddress E ON EmailPR.RightId = E.Id AND E.IsDefault = 1
                LEFT JOIN PropertyRelation PostAddressPR ON PostAddressPR.LeftId=C.Id AND PostAddressPR.LeftType = 'Company'
                            AND PostAddressPR.RightType = 'PostAddress' AND PostAddressPR.IsRemoved=0
                LEFT JOIN PostAddress P ON PostAddressPR.RightId = P.Id AND P.IsDefault = 1
                LEFT JOIN EntityRelation LinkER ON LinkER.RightId = C.Id  AND LinkER.IsRemoved=0 AND
                            LinkER.LeftType='Company' AND LinkER.RightType='Company'
                WHERE (EmailPR.RightId IS NULL OR E.Email IS NOT NULL)
                    AND (PostAddressPR.RightId IS NULL OR P.FullAddress IS NOT NULL) 
                    AND C.Id IN
                    (
                        SELECT * FROM #Company
                    )
                DROP TABLE #Company
                ";

            public static readonly string GetOwnerUserIdQuery = @"Select Top 1 OwnerId From Company Where Id=@companyId";

            public static readonly string GetSystemCompanyId = @"Select LeftId From EntityRelation 
                        Where IsRemoved=0 And Type='Business' And LeftType='Company' And RightType='Contact'
                        And RightId=@contactId Order By CreateTime";


            public static readonly string GetRelatedUserIdQuery = @"Select T.UserId From EntityRelation R
Left Join Company C
On R.LeftId=C.Id
Left Join Contact T
On R.RightId=T.Id
Where R.LeftId=@companyId And R.LeftType='Company' And 
R.RightType='Contact' And R.IsRemoved=0
Union
Select C.OwnerId UserId
FROM EntityRelation R
Left Join Company C
On R.RightId=C.Id
Where R.RightId=@companyId And R.RightType='Company' And 
R.LeftType='Company' And R.IsRemoved=0
";

            public static readonly string UpdateReIndexCompany = @"
            ";
            #endregion

            #region LOAD All Sharing List
            /// <summary>
            /// Returns the Id and SharedWith column of each live company in the {0} list, which
            /// must be filled with id literals before execution.
            /// </summary>
            public static readonly string LoadAllShare = @"Select Id, SharedWith From Company
                                    Where IsRemoved=0 And Id In({0})";

            public static readonly string AllUsersCompanyIsSharedWith = @"
                SELECT UserId FROM SharedEntity WHERE EntityType = 'Company' AND EntityId = @Id
            ";
            #endregion

            #region Index
            /// <summary>
            /// Returns the ids of live companies flagged RequireReIndex = 1; SetReIndexFlag adds to
            /// this set and UpdateIndexField removes from it.
            /// </summary>
            public static readonly string ListAllRequiredIndexCompanyIdsQuery = @"
                SELECT Id FROM Company WHERE IsRemoved=0 AND RequireReIndex = 1";

            public static readonly string UpdateIndexField = @"
                UPDATE Company SET Revision = @revision, RequireReIndex = 0, IndexUpdateTime=@indexTime
                WHERE Id = @Id";

            public static readonly string SetReIndexFlag = @"
                UPDATE Company
                SET RequireReIndex = 1, RequireCheckReIndex = 1, Revision = ''
                WHERE Id = @Id";

            public static readonly string UpdateEmailIndexUpdateByCompanyIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Email SET Revision = '', UpdateIndex = 1
                WHERE Id IN (
                                SELECT E.Id
                                FROM Email E
                                    -- From Business Relation
                                    INNER JOIN PropertyRelation C
                                    ON E.Id = (CASE WHEN C.RightType='EmailAddress' THEN C.Rightid END)
                                    AND C.LeftId=@companyId AND
                                    E.IsRemoved= 0
                                )
                ";

            public static readonly string UpdateCalendarIndexUpdateByCompanyIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Calendar SET Revision = '', UpdateIndex = 1
                WHERE Id IN (
                                SELECT D.Id
                                FROM Calendar D
                                WHERE(D.EntityType='Company' AND D.EntityId IN (@companyId)) OR
                                (D.EntityType='Contact' AND D.EntityId IN (SELECT RightId 
                                                FROM EntityRelation 
                                                WHERE IsRemoved=0 AND Type = 'Business' AND 
                                                LeftType='Company' AND RightType='Contact' 
                                                AND LeftId=@companyId
                                        ))OR
                            (D.EntityType='Contact' AND D.EntityId IN (SELECT RightId 
                                                FROM EntityRelation 
                                                WHERE IsRemoved=0 AND Type = 'Link' AND
                                                LeftType='Contact' AND RightType='Contact' 
                                                AND LeftId IN (SELECT RightId 
                                                FROM EntityRelation 
                                                WHERE IsRemoved=0 AND Type = 'Business' AND 
                                                LeftType='Company' AND RightType='Contact' 
                                                AND LeftId=@companyId
                                        )))OR
                            (D.EntityType='Contact' AND D.EntityId IN (SELECT LeftId 
                                                FROM EntityRelation 
                                                WHERE IsRemoved=0 AND Type = 'Business' AND 
                                                LeftType='Contact' AND RightType='Company' 
                                                AND RightId=@companyId
                                        ))OR
                            (D.EntityType='Project' AND D.EntityId IN (SELECT RightId 
                                                FROM EntityRelation 
                                                WHERE IsRemoved=0 AND Type = 'Member' AND 
                                                LeftType='Project' And
                                                (
													(RightType='Company' AND RightId IN (SELECT Id 
                                                FROM Company 
                                                WHERE IsRemoved=0 
                                                AND Id = @companyId))
                                            OR 
                                                (RightType='Contact' AND RightId IN (SELECT RightId 
                                                FROM EntityRelation
                                                WHERE IsRemoved=0 AND Type = 'Business' AND 
                                                LeftType='Company' AND RightType='Contact' 
                                                AND LeftId=@companyId))
                                            )))
                )
                ";

            /// <summary>
            /// Document counterpart of UpdateCalendarIndexUpdateByCompanyIdQuery: the same five
            /// groups, the same parameter and the same flags (Revision blanked, UpdateIndex = 1),
            /// applied to Document rows. A change to the relation rules in one of the two texts has
            /// to be mirrored in the other to keep calendar and document indexing in step.
            /// </summary>
            public static readonly string UpdateDocumentIndexUpdateByCompanyIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Document SET Revision = '', UpdateIndex = 1
                WHERE Id IN (
                                SELECT D.Id
                                FROM Document D
                                WHERE (D.EntityType='Company' AND D.EntityId IN (@companyId))
								OR 
								(D.EntityType='Contact' AND D.EntityId IN (SELECT RightId 
                                                FROM EntityRelation 
                                                WHERE IsRemoved=0 AND Type = 'Business' AND 
                                                LeftType='Company' AND RightType='Contact' 
                                                AND LeftId=@companyId
                                        ))
								OR 
								(D.EntityType='Contact' AND D.EntityId IN (SELECT RightId 
                                                FROM EntityRelation 
                                                WHERE IsRemoved=0 AND Type = 'Link' AND
                                                LeftType='Contact' AND RightType='Contact' 
                                                AND LeftId IN (SELECT RightId 
                                                FROM EntityRelation 
                                                WHERE IsRemoved=0 AND Type = 'Business' AND 
                                                LeftType='Company' AND RightType='Contact' 
                                                AND LeftId=@companyId
                                        )))
								OR
								(D.EntityType='Contact' AND D.EntityId IN (SELECT LeftId 
                                                FROM EntityRelation 
                                                WHERE IsRemoved=0 AND Type = 'Business' AND 
                                                LeftType='Contact' AND RightType='Company' 
                                                AND RightId=@companyId
                                        ))
								OR
								(D.EntityType='Project' AND D.EntityId IN (SELECT RightId 
                                                FROM EntityRelation 
                                                WHERE IsRemoved=0 AND Type = 'Member' AND 
                                                LeftType='Project' AND (
															(RightType='Company' AND RightId IN (SELECT Id 
                                                FROM Company 
                                                WHERE IsRemoved=0 
                                                AND Id = @companyId))
                                            OR 
                                                (RightType='Contact' AND RightId IN (SELECT RightId 
                                                FROM EntityRelation
                                                WHERE IsRemoved=0 AND Type = 'Business' AND 
                                                LeftType='Company' AND RightType='Contact' 
                                                AND LeftId=@companyId))
                                            )))

                )
        ";

            public static readonly string UpdateEmailIndexUpdateByCategoryIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Email SET RequireReIndex = 1, Revision = '', 
                                CategoryId = (SELECT SET::CategoryId FROM Category WHERE Id=@categoryId)
                WHERE Id IN (
                    SELECT E.Id
                                FROM Email E
                                    -- From Business Relation
                                    INNER JOIN PropertyRelation C
                                    ON E.Id = (CASE WHEN C.RightType='EmailAddress' THEN C.Rightid END)
                                    AND C.LeftId IN 
                                    (SELECT Id 
                                    FROM Company CO, EntityRelation r 
                                    WHERE 
										r.LeftType = 'Company' AND r.RightType = 'Category' 
										AND r.IsRemoved = 0 
										AND r.RightId = @categoryId
										AND r.LeftId=CO.Id) AND
                                    E.IsRemoved= 0
                    UNION    
                                     SELECT E.Id
                                FROM Email E
                                    -- From Business Relation
                                    INNER JOIN PropertyRelation C
                                    ON E.Id = (CASE WHEN C.RightType='EmailAddress' THEN C.Rightid END)
                                    AND C.LeftId IN 
                                    (SELECT Rightid 
                                     FROM EntityRelation 
                                     WHERE Type='Business' AND LeftType='Contact' AND RightType='Company' 
                                        AND IsRemoved=0
                                     UNION SELECT Rightid 
                                     FROM EntityRelation 
                                     WHERE Type='Link' AND LeftType='Contact' AND RightType='Company' 
                                        AND IsRemoved=0               
                                    )                
                                    AND E.IsRemoved= 0
                                    AND C.IsRemoved=0
                                WHERE
                                C.LeftId IN 
                                (
                                    Select RightId From EntityRelation
                                    Where Type='Business' And LeftType='Contact' And RightType='Company'
                                    AND IsRemoved=0
                                    And LeftId In
                                    (
                                        SELECT Id FROM Contact WHERE IsRemoved=0 AND OwnerId=@userId
                                    )
                                )
                                OR
                                (
                                C.LeftId IN 
                                (
                                    SELECT C.LeftId From PropertyRelation C
                                    LEFT Join SharedEntity D
                                    ON
                                    D.UserId=@userId AND C.LeftType=D.EntityType AND
                                    C.LeftId=D.EntityId
                                    Where 
                                    D.IsRemoved=0 And
                                    C.IsRemoved=0
                                    AND 
                                    d.SET::CategoryId.IndexOf(@categoryId) > -1 AND
                                    LeftType='Company' AND
                                    Righttype='EmailAddress'
                                ))
                )
";

            public static readonly string UpdateCalendarIndexUpdateByCategoryIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Calendar SET RequireReIndex =1, Revision='',CategoryId=(SELECT SET::CategoryId FROM Category WHERE Id=@categoryId)
                WHERE Id IN (
                                SELECT D.Id
                                FROM 
                                    Calendar D
                                LEFT JOIN EntityRelation ER
                                ON ER.LeftId=(CASE WHEN D.EntityType='Contact' THEN D.EntityId END)
                                    AND (ER.RightType='Company' AND ER.Type <> 'Reference')
                                    AND ER.IsRemoved=0
                                WHERE(D.EntityType='Company' AND D.EntityId IN 
                                        (SELECT C.Id 
                                            FROM Company C,EntityRelation r
                                            WHERE 
                                                r.LeftType = 'Company' AND r.RightType = 'Category'
                                                AND r.IsRemoved = 0 
                                                AND r.RightId = @categoryId
                                                AND r.LeftId=C.Id
                                        )) OR
                                (D.EntityType='Contact' AND D.EntityId IN (
										SELECT C.Id FROM Contact C, EntityRelation r
										WHERE r.LeftType='Contact' AND r.RightType='Category' AND
										r.IsRemoved=0 AND r.RightId=@categoryId And
										r.LeftId=C.Id
                                        )) OR
                                (D.EntityType='Contact' AND D.EntityId IN (SELECT RightId 
                                                FROM EntityRelation 
                                                WHERE IsRemoved=0 AND Type = 'Business' AND 
                                                LeftType='Contact' AND RightType='Contact' 
                                                AND LeftId IN 
                                                (SELECT Id FROM Contact C, EntityRelation r
                                                WHERE r.LeftType='Contact' AND r.RightType='Category' AND
                                                r.IsRemoved=0 AND r.RightId=@categoryId And
                                                r.LeftId=C.Id)
                                        ))OR
                            (D.EntityType='Contact' AND D.EntityId IN (SELECT RightId 
                                                FROM EntityRelation 
                                                WHERE IsRemoved=0 AND Type = 'Link' AND
                                                LeftType='Contact' AND RightType='Contact' 
                                                AND LeftId IN (SELECT Id FROM Contact C, EntityRelation r
                                                WHERE r.LeftType='Contact' AND r.RightType='Category' AND
                                                r.IsRemoved=0 AND r.RightId=@categoryId And
                                                r.LeftId=C.Id)))OR
                            (D.EntityType='Contact' AND D.EntityId IN (SELECT LeftId 
                                                FROM EntityRelation 
                                                WHERE IsRemoved=0 AND Type = 'Business' AND 
                                                LeftType='Contact' AND RightType='Company' 
                                                AND RightId IN (SELECT Id FROM Company C, EntityRelation r
                                                WHERE r.LeftType='Company' AND r.RightType='Category' AND
                                                r.IsRemoved=0 AND r.RightId=@categoryId And
                                                r.LeftId=C.Id)))OR
                            (D.EntityType='Project' AND D.EntityId IN (SELECT RightId 
                                                FROM EntityRelation 
                                                WHERE IsRemoved=0 AND Type = 'Member' AND 
                                                LeftType='Project' AND (
													(RightType='Company' AND RightId IN (SELECT C.Id 
                                                            FROM Company C,EntityRelation r
                                                            WHERE 
                                                r.LeftType = 'Company' AND r.RightType = 'Category'
                                                AND r.IsRemoved = 0 
                                                AND r.RightId = @categoryId
												AND r.LeftId=C.Id))
                                            OR 
                                                (RightType='Contact' AND RightId IN (SELECT RightId 
                                                FROM EntityRelation
                                                WHERE IsRemoved=0 AND Type = 'Business' AND 
                                                LeftType='Company' AND RightType='Contact' 
                                                AND LeftId IN (SELECT C.Id 
                                                            FROM Company C,EntityRelation r
                                                            WHERE 
                                                r.LeftType = 'Company' AND r.RightType = 'Category'
                                                AND r.IsRemoved = 0 
                                                AND r.RightId = @categoryId
												AND r.LeftId=C.Id)))
                                            )))
                                )
								UNION
								SELECT D.Id
                                FROM 
                                    Calendar D
                                LEFT JOIN EntityRelation ER
                                ON ER.LeftId=(CASE WHEN D.EntityType='Contact' THEN D.EntityId END)
                                    AND (ER.RightType='Company' AND ER.Type <> 'Reference')
                                    AND ER.IsRemoved=0
								WHERE(D.EntityType='Project' AND D.EntityId IN 
                                        (SELECT RightId 
                                         FROM EntityRelation 
                                         WHERE IsRemoved=0 And Type='Member' AND LeftType='Project' AND RightType='Contact'
                                         AND LeftId IN  (SELECT S.EntityId FROM SharedEntity S
                                                         INNER JOIN Project P
                                                         ON S.EntityId=P.Id
                                                         WHERE
                                                                S.IsRemoved=0 AND S.UserId=@userId AND
                                                                p.IsRemoved=0 AND
                                                                S.SET::CategoryId.IndexOf(@categoryId)>-1
                                                         )
                                         )
                                    ) OR (
									D.EntityType IN ('Company', 'Contact') AND D.EntityId IN 
										(SELECT er.RightId 
										FROM EntityRelation er, 
											(SELECT EntityId FROM SharedEntity s 
											 WHERE s.IsRemoved=0 AND s.UserId=@userId AND
											 s.SET::CategoryId.IndexOf(@categoryId)>-1
											)AS SharedEntity
								        WHERE Type = 'Business' 
											AND LeftType = 'Company' AND RightType='Contact'
											AND er.IsRemoved=0
											AND er.LeftId = SharedEntity.EntityId
										)

									)OR
                                    (ER.LeftId IN 
                                        (SELECT C.Id 
                                         FROM Contact C, EntityRelation r
										 WHERE 
											r.LeftType = 'Contact' AND r.RightType = 'Category' 
											AND r.IsRemoved = 0 
											AND r.RightId = @categoryId
											AND r.LeftId=C.Id
                                        ) AND D.EntityType='Company')
                                    OR (ER.RightId IN (SELECT C.Id 
                                                            FROM Contact C,EntityRelation r
                                                            WHERE 
                                                r.LeftType = 'Contact' AND r.RightType = 'Category'
                                                AND r.IsRemoved = 0 
                                                AND r.RightId = @categoryId
												AND r.LeftId=C.Id) 
                                         AND D.EntityType='Company')
                                    OR (D.EntityType='Contact' AND D.EntityId IN 
                                        (SELECT C.Id 
                                            FROM Contact C,EntityRelation r
                                            WHERE 
												r.LeftType = 'Contact' AND r.RightType = 'Category'
                                                AND r.IsRemoved = 0 
                                                AND r.RightId = @categoryId
												AND r.LeftId=C.Id
                                        ))
                                    OR (D.EntityType='Project' AND D.EntityId IN 
                                        (SELECT P.Id 
										FROM Project P, EntityRelation r
										WHERE r.LeftType = 'Project' AND r.RightType = 'Category'
										AND r.IsRemoved = 0 
										AND r.RightId = @categoryId
										AND r.LeftId=P.Id))
                )
                ";

            public static readonly string UpdateDocumentIndexUpdateByCategoryIdQuery = @"
            ";

            public static readonly string LoadAllNoteIdsRequireReIndexByCompanyIdQuery = @"
                SELECT N.Id FROM Note N, EntityRelation E
                    WHERE E.Type='Reference' AND E.LeftId = @companyId AND E.RightType = 'Note' AND E.IsRemoved = 0 AND
                          N.Id = E.Rightid AND N.IsRemoved = 0 AND N.RequireReIndex = 0
            ";

            public static readonly string LoadAllPhoneIdsRequireReIndexByCompanyIdQuery = @"
                 SELECT P.Id FROM PropertyRelation PR, PhoneNumber P
                    WHERE PR.LeftId = @companyId AND PR.IsRemoved = 0  AND PR.LeftType='Company' 
                            AND PR.RightType='PhoneNumber' AND PR.Rightid = P.Id AND 
                            P.IsRemoved = 0 AND P.RequireReIndex = 0
            ";

            #endregion
            /// <summary>
            /// Returns the one company in the {0} id list with the earliest CreatedOn, removed or
            /// not; for ids A created before B it returns A, and a tie on CreatedOn has no fixed
            /// winner. Being const, the text is compiled into calling assemblies, which must be
            /// rebuilt to pick up a change.
            /// </summary>
            public const string LoadFirstCreatedCompanyIdsQuery = "Select top 1 Id From Company Where Id in({0}) order by CreatedOn";
            public const string LoadCompanyQuery = "Select Id From Company Where Name = @CompanyName And OwnerId=@OwnerId And IsRemoved=0 Order by CreatedOn";

            public const string LoadSharedCompanyQuery = @"  
                    Select top 1 C.Id From Company C
                    Left Join SharedEntity SE
                    On C.Id = SE.EntityId
                    Where Name = @CompanyName And SE.UserId=@OwnerId And SE.EntityType='Company' 
                    And C.IsRemoved=0 And SE.IsRemoved=0 Order by CreatedOn
                ";


            public const string LoadAllRelatedCompanies = @"  
                    Select C.Id From EntityRelation ER 
                    Left Join Company C
                    On ER.LeftId=C.Id
                    where ER.LeftType='Company' And ER.RightType='Contact' And ER.RightId=@contactId
                    And ER.Type='Business' And ER.IsRemoved=0 And C.IsRemoved=0 And C.OwnerId=@userId
                    Union
                    Select C.Id From EntityRelation ER 
                    Left Join Company C
                    On ER.LeftId=C.Id
                    Left Join SharedEntity SE On
                    C.Id = SE.EntityId
                    where ER.LeftType='Company' And ER.RightType='Contact' And ER.RightId=@contactId
                    And ER.Type='Business' And ER.IsRemoved=0 And C.IsRemoved=0
                    And SE.EntityType='Company' And SE.UserId=@userId And SE.IsRemoved=0
                ";
        }

        /// <summary>
        /// Contact queries, laid out like the Company group: single and batch loads, owned and
        /// shared listings, lookups through Admin Contact-to-User relations, sharing lists, and
        /// index batches keyed by contact or by category.
        /// </summary>
        public class Contact
        {
            #region Loading
            /// <summary>
            /// Loads one contact with IM accounts, default email, default post address, and the
            /// LeftId of any live Contact-to-Contact relation ending at it as ContactSystemId. The
            /// email and address filters work as in the Company version: a relation to a
            /// non-default target yields a row with NULL target columns that WHERE drops, while an
            /// absent relation passes. Contact.IsRemoved is not tested.
            /// </summary>
            public const string ContactFromContactIdQuery = @"
                    SELECT C.Id, C.FirstName, C.LastName, C.IsDisabled, C.Homepage Website,I.Skype, I.Facebook,
                           I.Twitter, I.LinkedIn, EM.Email, C.OwnerId, LinkER.LeftId ContactSystemId,
                           PA.FullAddress, PA.Id 'PostAddressId', PA.Street1, PA.Street2, PA.Street3, PA.Street4,
                           PA.City, PA.Region, PA.Zip, PA.Country, PA.Label, PA.IsDefault, C.CreatedOn, C.IsPurchased,
                           C.Prohibited, C.Priority, C.Birthday, C.LastActivityTime
                    FROM Contact C
                    LEFT JOIN IMAccount I ON I.EntityType = 'Contact' AND I.EntityId = C.Id
                    LEFT JOIN PropertyRelation P ON P.LeftId=C.Id AND P.LeftType = 'Contact' AND P.RightType = 'EmailAddress' AND P.IsRemoved=0
                    LEFT JOIN EmailAddress EM ON P.RightId = EM.Id AND EM.IsDefault = 1
                    LEFT JOIN PropertyRelation PR ON PR.LeftId=C.Id AND PR.LeftType = 'Contact' AND PR.RightType = 'PostAddress' AND PR.IsRemoved=0
                    LEFT JOIN PostAddress PA ON PR.RightId = PA.Id AND PA.IsDefault = 1
                    LEFT JOIN EntityRelation LinkER ON LinkER.RightId = C.Id AND LinkER.IsRemoved=0 AND
                                LinkER.LeftType='Contact' AND LinkER.RightType='Contact'
                    WHERE C.Id=@contactId AND (P.RightId is null or EM.Email is NOT null) AND 
                        (PR.RightId is null or PA.FullAddress is NOT null)
            ";

            /// <summary>
            /// Batch form of ContactFromContactIdQuery over the {0} id list, which must be filled
            /// with id literals before execution; each contact can still yield several rows when it
            /// has several IM accounts or incoming links.
            /// </summary>
            public const string ContactFromIdsQuery = @"
                   SELECT C.Id, C.FirstName, C.LastName, C.IsDisabled, C.Homepage Website, C.IsPurchased, C.Prohibited, 
                          C.Priority, C.Birthday, I.Skype, I.Facebook, I.Twitter, I.LinkedIn, EM.Email,
                          C.OwnerId, LinkER.LeftId ContactSystemId, PA.FullAddress, PA.Id 'PostAddressId', PA.Street1,
                          PA.Street2, PA.Street3, PA.Street4, PA.City, PA.Region, PA.Zip, PA.Country, PA.Label,
                          PA.IsDefault, C.CreatedOn, C.LastActivityTime
                    FROM Contact C
                    LEFT JOIN IMAccount I ON I.EntityType = 'Contact' AND I.EntityId = C.Id
                    LEFT JOIN PropertyRelation P ON P.LeftId=C.Id AND P.LeftType = 'Contact' AND P.RightType = 'EmailAddress' AND P.IsRemoved=0
                    LEFT JOIN EmailAddress EM ON P.RightId = EM.Id AND EM.IsDefault = 1
                    LEFT JOIN PropertyRelation PR ON PR.LeftId=C.Id AND PR.LeftType = 'Contact' AND PR.RightType = 'PostAddress' AND PR.IsRemoved=0
                    LEFT JOIN PostAddress PA ON PR.RightId = PA.Id AND PA.IsDefault = 1
                    LEFT JOIN EntityRelation LinkER ON LinkER.RightId = C.Id AND LinkER.IsRemoved=0 AND
                                LinkER.LeftType='Contact' AND LinkER.RightType='Contact'
                    WHERE C.Id IN({0}) AND (P.RightId is null or EM.Email is NOT null) AND 
                        (PR.RightId is null or PA.FullAddress is NOT null)
            ";
            #endregion

            #region ListingAllContacts / AllContactsEmailProperties
            public const string LoadAllContactsByUserId = @"SELECT Id INTO #Contact FROM Contact 
                WHERE OwnerId = @userId AND IsRemoved = 0

                SELECT C.Id, C.FirstName, C.LastName, C.IsDisabled, C.Homepage Website, C.IsPurchased, C.Prohibited, 
                C.CreatedOn, C.Priority, C.Birthday, C.LastActivityTime, I.Skype, I.Facebook, I.Twitter, I.LinkedIn,
                E.Email, C.OwnerId, LinkER.LeftId ContactSystemId, P.FullAddress, P.Id PostAddressId,
                P.Street1, P.Street2, P.Street3, P.Street4, P.City, P.Region,  P.Zip, P.Country, P.Label, P.IsDefault
                FROM Contact C
                LEFT JOIN IMAccount I ON I.EntityType = 'Contact' AND I.EntityId = C.Id
                LEFT JOIN PropertyRelation EmailPR ON EmailPR.LeftId=C.Id AND EmailPR.LeftType = 'Contact' 
                            AND EmailPR.RightType = 'EmailAddress' AND EmailPR.IsRemoved=0
                LEFT JOIN EmailAddress E ON EmailPR.RightId = E.Id AND E.IsDefault = 1
                LEFT JOIN PropertyRelation PostAddressPR ON PostAddressPR.LeftId=C.Id AND PostAddressPR.LeftType = 'Contact'
                            AND PostAddressPR.RightType = 'PostAddress' AND PostAddressPR.IsRemoved=0
                LEFT JOIN PostAddress P ON PostAddressPR.RightId = P.Id AND P.IsDefault = 1
                LEFT JOIN EntityRelation LinkER ON LinkER.RightId = C.Id AND LinkER.IsRemoved=0 AND
                            LinkER.LeftType='Contact' AND LinkER.RightType='Contact'
                WHERE (EmailPR.RightId IS NULL OR E.Email IS NOT NULL)
                    AND (PostAddressPR.RightId IS NULL or P.FullAddress IS NOT NULL)
                AND C.Id IN
                (
                    SELECT * FROM #Contact
                )
                DROP TABLE #Contact
                ";

            public const string LoadAllContactEmailPropertyByUserId = @"Select E.*, PR.LeftId EntityId From PropertyRelation PR
                Left Join EmailAddress E
                On PR.RightId = E.Id
                INNER Join Contact C
                ON PR.LeftId = C.Id
                Where PR.IsRemoved = 0 And E.IsRemoved = 0 And Pr.LeftType='Contact' And PR.RightType='EmailAddress' And
                C.IsRemoved=0 and C.OwnerId=@userId
                ";

            public static readonly string GetOwnerUserIdQuery = @"Select Top 1 OwnerId From Contact Where Id=@contactId";

            public static readonly string GetSystemContactIdQuery = @"Select Top 1 A.RightId From EntityRelation A
Left Join Contact B
On A.LeftId=B.Id
Where A.Type='Admin' And A.LeftType='Contact' And A.RightType='User'
And B.Id=@contactId
And A.IsRemoved=0";

            public static readonly string LastModifiedContactIdsFromOwner = @"
Select Distinct C.Id , C.ModifiedOn
From Contact C, SharedEntity R
Where C.Id=R.Entityid And R.Userid=@userId And R.Entitytype='Contact' And R.IsRemoved=0
Union
Select C.Id , C.ModifiedOn
From Contact C
Where C.OwnerId=@userId And C.IsRemoved=0
Order By ModifiedOn Desc
                ";


            public static readonly string ReadContactIdFromUserIdQuery = @"
                Select C.Id From Contact C Where OwnerId=@loginUserId And IsRemoved=0
                And Id In
                (Select LeftId From EntityRelation Where Type='Admin' And LeftType='Contact' And RightType='User'
                And IsRemoved=0 And RightId=@contactUserId)
            ";


            public static readonly string GetRelatedUserIdQuery = @"Select T.UserId From EntityRelation R
Left Join Company C
On R.LeftId=C.Id
Left Join Contact T
On R.RightId=T.Id
Where R.LeftId=@contactId And R.LeftType='Contact' And 
R.RightType='Contact' And R.IsRemoved=0
Union
Select C.OwnerId UserId
FROM EntityRelation R
Left Join Contact C
On R.RightId=C.Id
Where R.RightId=@contactId And R.RightType='Contact' And 
R.LeftType='Contact' And R.IsRemoved=0
";

            public static readonly string AllSharedContactIdsFromUser = @"
                Select Entityid, CreateTime From
                SharedEntity
                Where Userid=@userId And Entitytype='Contact' And IsRemoved=0
                Union
                Select Rightid Entityid, CreateTime From
                ContactSyncExclusion
                Where RightType='Contact' And 
                IsRemoved=0 And UserId=@userId
            ";

            public static readonly string LoadAllSharedContactsByUser = @"SELECT Id INTO #Contact FROM Contact C 
                WHERE OwnerId=@userId AND IsRemoved = 0	
                UNION
                SELECT C.Id FROM SharedEntity R
                LEFT JOIN Contact C ON EntityId = C.Id WHERE R.Userid=@userId
                AND R.Entitytype='Contact' AND R.IsRemoved = 0

                SELECT C.Id, C.FirstName, C.LastName, C.IsDisabled, C.Homepage Website, C.IsPurchased, C.Prohibited, 
                C.CreatedOn, C.Priority, C.Birthday, C.LastActivityTime, I.Skype, I.Facebook, I.Twitter, I.LinkedIn,
                E.Email, C.OwnerId, LinkER.LeftId ContactSystemId, P.FullAddress, P.Id PostAddressId,
                P.Street1, P.Street2, P.Street3, P.Street4, P.City, P.Region,  P.Zip, P.Country, P.Label, P.IsDefault
                FROM Contact C
                LEFT JOIN IMAccount I ON I.EntityType = 'Contact' AND I.EntityId = C.Id
                LEFT JOIN PropertyRelation EmailPR ON EmailPR.LeftId=C.Id AND EmailPR.LeftType = 'Contact' 
                            AND EmailPR.RightType = 'EmailAddress' AND EmailPR.IsRemoved=0
                LEFT JOIN EmailAddress E ON EmailPR.RightId = E.Id AND E.IsDefault = 1
                LEFT JOIN PropertyRelation PostAddressPR ON PostAddressPR.LeftId=C.Id AND PostAddressPR.LeftType = 'Contact'
                            AND PostAddressPR.RightType = 'PostAddress' AND PostAddressPR.IsRemoved=0
                LEFT JOIN PostAddress P ON PostAddressPR.RightId = P.Id AND P.IsDefault = 1
                LEFT JOIN EntityRelation LinkER ON LinkER.RightId = C.Id AND LinkER.IsRemoved=0 AND
                            LinkER.LeftType='Contact' AND LinkER.RightType='Contact'
                WHERE (EmailPR.RightId IS NULL OR E.Email IS NOT NULL)
                    AND (PostAddressPR.RightId IS NULL or P.FullAddress IS NOT NULL)
                AND C.Id IN
                (
                    SELECT * FROM #Contact
                )
                DROP TABLE #Contact
            ";

            public const string LoadAllSharedContactEmailPropertyByUserId = @"Select E.*, PR.LeftId EntityId From PropertyRelation PR
                Left Join EmailAddress E
                On PR.RightId = E.Id
                INNER Join SharedEntity S
                ON PR.LeftId = S.EntityId
                Where PR.IsRemoved = 0 And E.IsRemoved = 0 And Pr.LeftType='Contact' And PR.RightType='EmailAddress' And
                S.IsRemoved=0 And S.UserId=@userId And S.EntityType='Contact'
                ";

            public static readonly string LoadAllContactIdsInCategoryNotOwnedBySpecifiedUser = @"
                SELECT Id FROM Contact WHERE OwnerId!=@userId AND IsRemoved=0 AND
                SET::CategoryId.IndexOf(@categoryId)>-1
            ";
            #endregion

            #region Index
            public static readonly string UpdateReIndexContact = @"
                UPDATE Contact
                SET RequireReIndex = 1, RequireCheckReIndex = 1, Revision = @revision
                WHERE Id = @contactId";

            public static readonly string UpdateEmailIndexUpdateByContactIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Email SET Revision = '', UpdateIndex = 1
                WHERE Id IN (
                                SELECT E.Id
                                FROM Email E
                                    -- From Business Relation
                                    INNER JOIN PropertyRelation C
                                    ON E.Id = (CASE WHEN C.RightType='EmailAddress' THEN C.Rightid END)
                                    AND C.LeftId IN (SELECT RightId FROM EntityRelation 
                                                            WHERE IsRemoved=0 AND Type = 'Business' AND 
                                                            LeftType='Contact' AND RightType='Company' AND LeftId=@contactId)
                                    AND E.IsRemoved= 0
                                UNION
                                SELECT E.Id
                                FROM Email E
                                    -- From Link Relation
                                    INNER JOIN PropertyRelation C
                                    ON E.Id =(CASE WHEN C.RightType='EmailAddress' THEN C.Rightid END)
                                    AND C.LeftId IN (SELECT RightId FROM EntityRelation 
                                                        WHERE IsRemoved=0 AND Type = 'Link' AND
                                                        LeftType='Contact' AND RightType='Contact' AND LeftId=@contactId)
                                    AND E.IsRemoved= 0  
                                UNION
                                SELECT E.Id
                                FROM Email E
                                    -- From Contact
                                    INNER JOIN PropertyRelation C
                                    ON E.Id =(CASE WHEN C.RightType='EmailAddress' THEN C.Rightid END)
                                    AND C.LeftId In (@contactId)
                                    AND C.LeftType='Contact'
                                    AND E.IsRemoved= 0         
                                )
                ";

            public static readonly string UpdateCalendarIndexUpdateByContactIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Calendar SET Revision = '', UpdateIndex = 1
                WHERE Id IN (
                                SELECT D.Id
                                      FROM 
												Calendar D
											LEFT JOIN EntityRelation ER
												ON ER.LeftId=(CASE WHEN D.EntityType='Contact' THEN D.EntityId END)
												AND (ER.RightType='Company' AND ER.Type <> 'Reference')
												AND ER.IsRemoved=0
										  WHERE D.EntityType='Contact' AND (
                                                D.EntityId=@contactId
                                                OR D.EntityId IN (SELECT RightId 
                                                                        FROM EntityRelation 
                                                                        WHERE IsRemoved=0 AND Type = 'Link' AND
                                                                        LeftType='Contact' AND 
                                                                            RightType='Contact' 
                                                                            AND LeftId=@contactId)
                                                OR D.EntityId IN (SELECT RightId 
                                                                        FROM EntityRelation 
                                                                        WHERE IsRemoved=0 AND Type = 'Business' AND
                                                                        LeftType='Contact' AND RightType='Contact' 
                                                                        AND LeftId IN (SELECT RightId 
                                                                                        FROM EntityRelation 
                                                                                        WHERE IsRemoved=0 AND Type = 'Link' AND
                                                                                        LeftType='Contact' AND RightType='Contact' 
                                                                                        AND LeftId=@contactId)
                                                                              )
                                                OR D.EntityId IN (SELECT RightId 
                                                                        FROM EntityRelation 
                                                                        WHERE IsRemoved=0 AND Type = 'Link' AND
                                                                        LeftType='Contact' AND RightType='Contact' 
                                                                        AND LeftId IN (SELECT RightId 
                                                                                        FROM EntityRelation 
                                                                                        WHERE IsRemoved=0 AND Type = 'Link' AND
                                                                                        LeftType='Contact' AND RightType='Contact' 
                                                                                        AND LeftId=@contactId)
                                                                              )
                                                OR ER.LeftId=@contactId
                                                OR ER.LeftId IN (SELECT RightId 
                                                                        FROM EntityRelation 
                                                                        WHERE IsRemoved=0 AND Type = 'Link' AND
                                                                        LeftType='Contact' AND RightType='Contact' 
                                                                        AND LeftId=@contactId)
                                                OR ER.RightId=@contactId
                                                OR ER.RightId IN (SELECT RightId 
                                                                        FROM EntityRelation 
                                                                        WHERE IsRemoved=0 AND Type = 'Link' AND
                                                                        LeftType='Contact' AND RightType='Contact' 
                                                                        AND LeftId=@contactId)
                    
                                            )OR
                                            (D.EntityType='Project' AND D.EntityId IN (SELECT RightId 
                                                                                FROM EntityRelation 
                                                                                WHERE IsRemoved=0 AND Type = 'Member' AND
                                                                                LeftType='Project' AND RightType='Contact' 
                                                                                AND RightId IN (SELECT RightId 
                                                                                                FROM EntityRelation 
                                                                                                WHERE IsRemoved=0 AND Type = 'Business' AND
                                                                                                LeftType='Contact' AND RightType='Contact' 
                                                                                                AND LeftId=@contactId))
                                                OR 
                                                 D.EntityId IN (SELECT RightId 
                                                                                FROM EntityRelation 
                                                                                WHERE IsRemoved=0 AND Type = 'Member' AND
                                                                                LeftType='Project' AND RightType='Contact' 
                                                                                AND RightId IN (SELECT RightId 
                                                                                                FROM EntityRelation 
                                                                                                WHERE IsRemoved=0 AND Type = 'Business' AND
                                                                                                LeftType='Contact' AND RightType='Contact' 
                                                                                                AND LeftId IN (SELECT RightId 
                                                                                                                FROM EntityRelation 
                                                                                                                WHERE IsRemoved=0 AND Type = 'Link' AND
                                                                                                                LeftType='Contact' AND RightType='Contact' 
                                                                                                                AND LeftId=@contactId)))
                                                OR 
                                                 D.EntityId IN (SELECT RightId 
                                                                                FROM EntityRelation 
                                                                                WHERE IsRemoved=0 AND Type = 'Member' AND
                                                                                LeftType='Project' AND RightType='Contact' 
                                                                                AND RightId IN (SELECT RightId 
                                                                                                FROM EntityRelation 
                                                                                                WHERE IsRemoved=0 AND Type = 'Link' AND
                                                                                                LeftType='Contact' AND RightType='Contact' 
                                                                                                AND LeftId=@contactId))
                                            )
                                )
                ";

            /// <summary>
            /// Document counterpart of UpdateCalendarIndexUpdateByContactIdQuery with identical
            /// matching and flags; the two texts need to change together to keep calendar and
            /// document indexing consistent for a contact.
            /// </summary>
            public static readonly string UpdateDocumentIndexUpdateByContactIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Document SET Revision = '', UpdateIndex = 1
                WHERE Id IN (
                                SELECT D.Id
                                      FROM 
												Document D
											LEFT JOIN EntityRelation ER
												ON ER.LeftId=(CASE WHEN D.EntityType='Contact' THEN D.EntityId END)
												AND (ER.RightType='Company' AND ER.Type <> 'Reference')
												AND ER.IsRemoved=0
										  WHERE D.EntityType='Contact' AND (
                                                D.EntityId=@contactId
                                                OR D.EntityId IN (SELECT RightId 
                                                                        FROM EntityRelation 
                                                                        WHERE IsRemoved=0 AND Type = 'Link' AND
                                                                        LeftType='Contact' AND 
                                                                            RightType='Contact' 
                                                                            AND LeftId=@contactId)
                                                OR D.EntityId IN (SELECT RightId 
                                                                        FROM EntityRelation 
                                                                        WHERE IsRemoved=0 AND Type = 'Business' AND
                                                                        LeftType='Contact' AND RightType='Contact' 
                                                                        AND LeftId IN (SELECT RightId 
                                                                                        FROM EntityRelation 
                                                                                        WHERE IsRemoved=0 AND Type = 'Link' AND
                                                                                        LeftType='Contact' AND RightType='Contact' 
                                                                                        AND LeftId=@contactId)
                                                                              )
                                                OR D.EntityId IN (SELECT RightId 
                                                                        FROM EntityRelation 
                                                                        WHERE IsRemoved=0 AND Type = 'Link' AND
                                                                        LeftType='Contact' AND RightType='Contact' 
                                                                        AND LeftId IN (SELECT RightId 
                                                                                        FROM EntityRelation 
                                                                                        WHERE IsRemoved=0 AND Type = 'Link' AND
                                                                                        LeftType='Contact' AND RightType='Contact' 
                                                                                        AND LeftId=@contactId)
                                                                              )
                                                OR ER.LeftId=@contactId
                                                OR ER.LeftId IN (SELECT RightId 
                                                                        FROM EntityRelation 
                                                                        WHERE IsRemoved=0 AND Type = 'Link' AND
                                                                        LeftType='Contact' AND RightType='Contact' 
                                                                        AND LeftId=@contactId)
                                                OR ER.RightId=@contactId
                                                OR ER.RightId IN (SELECT RightId 
                                                                        FROM EntityRelation 
                                                                        WHERE IsRemoved=0 AND Type = 'Link' AND
                                                                        LeftType='Contact' AND RightType='Contact' 
                                                                        AND LeftId=@contactId)
                    
                                            )OR
                                            (D.EntityType='Project' AND D.EntityId IN (SELECT RightId 
                                                                                FROM EntityRelation 
                                                                                WHERE IsRemoved=0 AND Type = 'Member' AND
                                                                                LeftType='Project' AND RightType='Contact' 
                                                                                AND RightId IN (SELECT RightId 
                                                                                                FROM EntityRelation 
                                                                                                WHERE IsRemoved=0 AND Type = 'Business' AND
                                                                                                LeftType='Contact' AND RightType='Contact' 
                                                                                                AND LeftId=@contactId))
                                                 OR 
                                                 D.EntityId IN (SELECT RightId 
                                                                                FROM EntityRelation 
                                                                                WHERE IsRemoved=0 AND Type = 'Member' AND
                                                                                LeftType='Project' AND RightType='Contact' 
                                                                                AND RightId IN (SELECT RightId 
                                                                                                FROM EntityRelation 
                                                                                                WHERE IsRemoved=0 AND Type = 'Business' AND
                                                                                                LeftType='Contact' AND RightType='Contact' 
                                                                                                AND LeftId IN (SELECT RightId 
                                                                                                                FROM EntityRelation 
                                                                                                                WHERE IsRemoved=0 AND Type = 'Link' AND
                                                                                                                LeftType='Contact' AND RightType='Contact' 
                                                                                                                AND LeftId=@contactId)))
                                                OR 
                                                 D.EntityId IN (SELECT RightId 
                                                                                FROM EntityRelation 
                                                                                WHERE IsRemoved=0 AND Type = 'Member' AND
                                                                                LeftType='Project' AND RightType='Contact' 
                                                                                AND RightId IN (SELECT RightId 
                                                                                                FROM EntityRelation 
                                                                                                WHERE IsRemoved=0 AND Type = 'Link' AND
                                                                                                LeftType='Contact' AND RightType='Contact' 
                                                                                                AND LeftId=@contactId))
                                            )
                                )
                ";

            public static readonly string UpdateEmailIndexUpdateByCategoryIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Email SET RequireReIndex = 1, Revision = '',
                                    CategoryId = (SELECT SET::CategoryId FROM Category WHERE Id=@categoryId)
                WHERE Id IN (
                                SELECT E.Id
                                FROM Email E
                                    -- From Business Relation
                                    INNER JOIN PropertyRelation C
                                    ON E.Id = (CASE WHEN C.RightType='EmailAddress' THEN C.Rightid END)
                                    AND C.LeftId IN 
                                    (SELECT Id 
                                        FROM Contact Co, EntityRelation r 
                                        WHERE 
											r.LeftType = 'Contact' AND r.RightType = 'Category' 
												AND r.IsRemoved = 0 
												AND r.RightId = @categoryId
												AND r.LeftId=Co.Id)
                                    AND E.IsRemoved= 0
                UNION    
                                     SELECT E.Id
                                FROM Email E
                                    -- From Business Relation
                                    INNER JOIN PropertyRelation C
                                    ON E.Id = (CASE WHEN C.RightType='EmailAddress' THEN C.Rightid END)
                                    AND C.LeftId IN 
                                    (SELECT Rightid 
                                     FROM EntityRelation 
                                     WHERE Type='Business' AND LeftType='Contact' AND RightType='Company' 
                                        AND IsRemoved=0
                                     UNION SELECT Rightid 
                                     FROM EntityRelation 
                                     WHERE Type='Link' AND LeftType='Contact' AND RightType='Company' 
                                        AND IsRemoved=0               
                                    )                
                                    AND E.IsRemoved= 0
                                    AND C.IsRemoved=0
                                WHERE
                                C.LeftId IN 
                                (
                                    Select RightId From EntityRelation
                                    Where Type='Business' And LeftType='Contact' And RightType='Company'
                                    AND IsRemoved=0
                                    And LeftId In
                                    (
                                        SELECT Id FROM Contact Co, EntityRelation r 
                                       WHERE 
											r.LeftType = 'Contact' AND r.RightType = 'Category' 
												AND r.IsRemoved = 0 
												AND r.RightId = @categoryId
												AND r.LeftId=Co.Id
                                    )
                                )
                                OR
                                (
                                C.LeftId IN 
                                (
                                    SELECT C.LeftId From PropertyRelation C
                                    LEFT Join SharedEntity D
                                    ON
                                    D.UserId=@userId AND C.LeftType=D.EntityType AND
                                    C.LeftId=D.EntityId
                                    Where 
                                    D.IsRemoved=0 And
                                    C.IsRemoved=0
                                    AND 
                                    d.SET::CategoryId.IndexOf(@categoryId) > -1 AND
                                    LeftType='Contact' AND
                                    Righttype='EmailAddress'
                                ))

                )
                ";

            public static readonly string UpdateCalendarIndexUpdateByCategoryIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Calendar SET RequireReIndex =1, Revision='', 
                                    CategoryId = (SELECT SET::CategoryId FROM Category WHERE Id=@categoryId)
                WHERE Id IN (
                                SELECT D.Id
                                      FROM 
												Calendar D
											LEFT JOIN EntityRelation ER
												ON ER.LeftId=(CASE WHEN D.EntityType='Contact' THEN D.EntityId END)
												AND (ER.RightType='Company' AND ER.Type <> 'Reference')
												AND ER.IsRemoved=0
										 WHERE D.EntityType='Contact' AND (
                                            D.EntityId IN (SELECT C.Id 
                                                                        FROM Contact C,EntityRelation r
                                                                        WHERE 
                                                r.LeftType = 'Contact' AND r.RightType = 'Category'
                                                AND r.IsRemoved = 0 
                                                AND r.RightId = @categoryId
												AND r.LeftId=C.Id)
                                    )
                                OR (D.EntityType='Contact' AND D.EntityId IN (SELECT RightId 
                                                FROM EntityRelation 
                                                WHERE IsRemoved=0 AND Type = 'Link' AND
                                                LeftType='Contact' AND RightType='Contact' 
                                                AND RightId IN (SELECT Id 
                                                FROM Contact Co, EntityRelation r
                                                WHERE r.LeftType='Contact' AND r.RightType='Category' AND
                                                r.IsRemoved=0 AND r.RightId=@categoryId And
                                                r.LeftId=Co.Id)))
                                OR D.EntityId IN (SELECT RightId 
                                                                        FROM EntityRelation 
                                                                        WHERE IsRemoved=0 AND Type = 'Business' AND
                                                                        LeftType='Contact' AND RightType='Contact' 
                                                                        AND LeftId IN (SELECT C.Id 
                                                                                       FROM Contact C,EntityRelation r
                                                                                        WHERE 
                                                                                                r.LeftType = 'Contact' AND r.RightType = 'Category'
                                                                                                AND r.IsRemoved = 0 
                                                                                                AND r.RightId = @categoryId AND r.LeftId=C.Id))
                                OR D.EntityId IN (SELECT RightId 
                                                                        FROM EntityRelation 
                                                                        WHERE IsRemoved=0 AND Type = 'Link' AND
                                                                        LeftType='Contact' AND RightType='Contact' 
                                                                        AND LeftId IN (SELECT C.Id 
                                                                                       FROM Contact C,EntityRelation r
                                                                                        WHERE 
                                                                                                r.LeftType = 'Contact' AND r.RightType = 'Category'
                                                                                                AND r.IsRemoved = 0 
                                                                                                AND r.RightId = @categoryId AND r.LeftId=C.Id))
                                OR (ER.LeftId IN (Select C.Id 
                                    FROM Contact C, EntityRelation r
                                        WHERE 
											r.LeftType = 'Contact' AND r.RightType = 'Category' 
												AND r.IsRemoved = 0 
												AND r.RightId = @categoryId
												AND r.LeftId=C.Id))
                                OR (ER.RightId IN (Select C.Id 
                                    FROM Contact C, EntityRelation r
                                        WHERE 
											r.LeftType = 'Contact' AND r.RightType = 'Category' 
												AND r.IsRemoved = 0 
												AND r.RightId = @categoryId
												AND r.LeftId=C.Id))
                                OR  (D.EntityType='Contact' AND D.EntityId IN (SELECT RightId 
                                                FROM EntityRelation 
                                                WHERE IsRemoved=0 AND Type = 'Business' AND 
                                                LeftType='Contact' AND RightType='Contact' 
                                                AND LeftId IN (Select C.Id 
                                                               FROM Contact C, EntityRelation r
                                                                WHERE 
                                                                        r.LeftType = 'Contact' AND r.RightType = 'Category' 
                                                                        AND r.IsRemoved = 0 
                                                                        AND r.RightId = @categoryId
                                                                        AND r.LeftId=C.Id)))
                                OR  (D.EntityType='Contact' AND D.EntityId IN (Select C.Id 
                                    FROM Contact C, EntityRelation r
                                        WHERE 
											r.LeftType = 'Contact' AND r.RightType = 'Category' 
												AND r.IsRemoved = 0 
												AND r.RightId = @categoryId
												AND r.LeftId=C.Id))
                                OR    (D.EntityType='Project' AND D.EntityId IN (SELECT RightId
                                                 FROM EntityRelation 
                                                                WHERE IsRemoved=0 AND Type = 'Member' AND
                                                                LeftType='Project' AND RightType='Contact' 
                                                                AND RightId IN (SELECT RightId 
                                                                                FROM EntityRelation 
                                                                                WHERE IsRemoved=0 AND Type = 'Business' AND
                                                                                LeftType='Contact' AND RightType='Contact' 
                                                                                AND LeftId IN (SELECT C.Id 
                                    FROM Contact C, EntityRelation r
                                        WHERE 
											r.LeftType = 'Contact' AND r.RightType = 'Category' 
												AND r.IsRemoved = 0 
												AND r.RightId = @categoryId
												AND r.LeftId=C.Id))))
                                )
								UNION
								SELECT D.Id
                                FROM 
                                    Calendar D
                                LEFT JOIN EntityRelation ER
                                ON ER.LeftId=(CASE WHEN D.EntityType='Contact' THEN D.EntityId END)
                                    AND (ER.RightType='Company' AND ER.Type <> 'Reference')
                                    AND ER.IsRemoved=0
								WHERE(D.EntityType='Project' AND D.EntityId IN 
                                        (SELECT RightId 
                                         FROM EntityRelation 
                                         WHERE IsRemoved=0 And Type='Member' AND LeftType='Project' AND RightType='Contact'
                                         AND LeftId IN  (SELECT S.EntityId FROM SharedEntity S
                                                         INNER JOIN Project P
                                                         ON S.EntityId=P.Id
                                                         WHERE
                                                                S.IsRemoved=0 AND S.UserId=@userId AND
                                                                p.IsRemoved=0 AND
                                                                S.SET::CategoryId.IndexOf(@categoryId)>-1
                                                         )
                                         )
                                    )OR
                                    (ER.LeftId IN 
                                        (SELECT C.Id 
                                         FROM Contact C, EntityRelation r
										 WHERE 
											r.LeftType = 'Contact' AND r.RightType = 'Category' 
											AND r.IsRemoved = 0 
											AND r.RightId = @categoryId
											AND r.LeftId=C.Id
                                        ) AND D.EntityType='Company')
                                    OR (ER.RightId IN (SELECT C.Id 
                                                            FROM Contact C,EntityRelation r
                                                            WHERE 
                                                r.LeftType = 'Contact' AND r.RightType = 'Category'
                                                AND r.IsRemoved = 0 
                                                AND r.RightId = @categoryId
												AND r.LeftId=C.Id) 
                                         AND D.EntityType='Company')
                                    OR (D.EntityType='Contact' AND D.EntityId IN 
                                        (SELECT C.Id 
                                            FROM Contact C,EntityRelation r
                                            WHERE 
												r.LeftType = 'Contact' AND r.RightType = 'Category'
                                                AND r.IsRemoved = 0 
                                                AND r.RightId = @categoryId
												AND r.LeftId=C.Id
                                        ))
                                    OR (D.EntityType='Project' AND D.EntityId IN 
                                        (SELECT P.Id 
										FROM Project P, EntityRelation r
										WHERE r.LeftType = 'Project' AND r.RightType = 'Category'
										AND r.IsRemoved = 0 
										AND r.RightId = @categoryId
										AND r.LeftId=P.Id)))
                ";

            public static readonly string UpdateDocumentIndexUpdateByCategoryIdQuery = @"
            ";

            public static readonly string LoadAllNoteIdsRequireReIndexByContactIdQuery = @"
                SELECT N.Id FROM Note N, EntityRelation E
                    WHERE E.Type='Reference' AND E.LeftId = @contactId AND E.RightType = 'Note' AND E.IsRemoved = 0 AND
                          N.Id = E.Rightid AND N.IsRemoved = 0 AND N.RequireReIndex = 0
            ";

            public static readonly string LoadAllPhoneIdsRequireReIndexByContactIdQuery = @"
                 SELECT P.Id FROM PropertyRelation PR, PhoneNumber P
                    WHERE PR.LeftId = @contactId AND PR.IsRemoved = 0  AND PR.LeftType='Contact' AND 
                            PR.RightType='PhoneNumber' AND PR.Rightid = P.Id AND P.IsRemoved = 0
                    AND P.RequireReIndex = 0
            ";

            #endregion

            #region LOAD All Sharing List

            public static readonly string AllUsersContactIsSharedWith = @"
                SELECT UserId FROM SharedEntity WHERE EntityType = 'Contact' AND EntityId = @Id
            ";

            /// <summary>
            /// Returns the ids of live contacts with RequireReIndex = 1, the input set for the
            /// contact index run.
            /// </summary>
            public static readonly string ListAllRequiredIndexContactIdsQuery = @"
                SELECT Id FROM Contact WHERE IsRemoved=0 AND RequireReIndex = 1";

            public static readonly string UpdateIndexField = @"
                UPDATE Contact SET Revision = @DbMode, RequireReIndex = 0, IndexUpdateTime=@indexTime
                WHERE Id = @Id";

            public static readonly string SetReIndexFlag = @"
                UPDATE Contact
                SET RequireReIndex = 1, RequireCheckReIndex = 1, Revision = ''
                WHERE Id = @Id";

            public static string ReadSystemContactByUserIdQuery = @"
                SELECT * FROM Contact C WHERE OwnerId=@userId AND C.IsRemoved=0 AND
                Id In 
                (
                    SELECT LeftId FROM EntityRelation WHERE Type='Admin' AND LeftType='Contact' AND RightType='User' AND
                    RightId=@userId
                )
            ";
            #endregion
        }

        /// <summary>
        /// Statements for ClipadContactHeader, which pairs a user's contacts (ContactId) with
        /// ClipadId values and sync times. Header rows are soft-deleted through IsRemoved and
        /// looked up by UserId together with a contact or Clipad id.
        /// </summary>
        public class ClipadContactHeaders
        {
            #region ContactHeader
            public const string LoadAllQuery = @"SELECT NULL ClipadId, '1753-1-1 00:00:00' LastSync,
                    '1753-1-1 00:00:00' LastSyncExternal, 0 IsDeleted,
                    Id, ModifiedOn FROM Contact
                    WHERE
                    Id IN
                    (
                        SELECT Id FROM Contact WHERE OwnerId=@userId AND IsRemoved=0
                        AND Id NOT IN
                        (
                            SELECT ContactId FROM ClipadContactHeader WHERE UserId=@userId
                        )
                    )
                    UNION ALL
                    SELECT NULL ClipadId, '1753-1-1 00:00:00' LastSync,
                    '1753-1-1 00:00:00' LastSyncExternal, 0 IsDeleted,
                    Id, ModifiedOn FROM Contact
                    WHERE
                    Id IN
                    (
                        SELECT EntityId ContactId FROM SharedEntity WHERE EntityType='Contact' AND UserId=@userId
                        AND IsRemoved=0 AND EntityId NOT IN
                        (
                            SELECT ContactId FROM ClipadContactHeader WHERE UserId=@userId
                        )
                    )
                    UNION ALL
                    SELECT ch.ClipadId, ch.LastSync, ch.LastSyncExternal, ch.IsDeleted,
                    C.Id, C.ModifiedOn FROM ClipadContactHeader ch
                    LEFT JOIN Contact C
                    ON ch.ContactId = C.Id
                    WHERE UserId = @userId AND ch.IsRemoved=0";

            public const string ExistsQuery = @"SELECT COUNT(*) FROM ClipadContactHeader WHERE UserId=@userId AND ContactId=@contactId";

            public const string LoadByClipadContactIdAndUserIdQuery = @"SELECT ContactId FROM ClipadContactHeader WHERE ClipadId = @clipadId AND UserId=@userId AND IsRemoved=0";

            public const string LoadByContactIdAndUserIdQuery = @"SELECT * FROM ClipadContactHeader WHERE ContactId = @contactId AND UserId = @userId AND IsRemoved=0";

            public const string LoadByClipadIdQuery = @"SELECT ContactId FROM ClipadContactHeader WHERE UserId = @userId AND ClipadId=@clipadId AND IsRemoved=0";

            public const string LoadClipadIdByContactIdQuery = @"SELECT ClipadId FROM ClipadContactHeader WHERE UserId = @userId AND ContactId=@contactId AND IsRemoved=0";

            public const string LoadByUserIdQuery = @"SELECT * FROM ClipadContactHeader WHERE UserId = @userId And IsRemoved=0";
            #endregion
        }

        /// <summary>
        /// Project counterpart of ClipadContactHeaders over ClipadProjectHeader, with ProjectId in
        /// place of ContactId; its LoadAllQuery also returns the project Name.
        /// </summary>
        public class ClipadProjectHeaders
        {
            #region ProjectHeader
            /// <summary>
            /// Same three-part UNION ALL as ClipadContactHeaders.LoadAllQuery, applied to projects
            /// and Project-type shares, with Name added to each part: placeholder rows for owned
            /// and shared live projects without a header, then the user's live header rows joined
            /// to Project.
            /// </summary>
            public const string LoadAllQuery = @"SELECT NULL ClipadId, '1753-1-1 00:00:00' LastSync, 
                    '1753-1-1 00:00:00' LastSyncExternal, 0 IsDeleted,
                    Id, ModifiedOn, Name FROM Project
                    WHERE
                    Id IN
                    (
                        SELECT Id FROM Project WHERE OwnerId=@userId AND IsRemoved=0
                        AND Id NOT IN
                        (
                            SELECT ProjectId FROM ClipadProjectHeader WHERE UserId=@userId
                        )
                    )
                    UNION ALL
                    SELECT NULL ClipadId, '1753-1-1 00:00:00' LastSync,
                    '1753-1-1 00:00:00' LastSyncExternal, 0 IsDeleted,
                    Id, ModifiedOn, Name FROM Project
                    WHERE
                    Id IN
                    (
                        SELECT EntityId ProjectId FROM SharedEntity WHERE EntityType='Project' AND UserId=@userId
                        AND IsRemoved=0 AND EntityId NOT IN
                        (
                            SELECT ProjectId FROM ClipadProjectHeader WHERE UserId=@userId
                        )
                    )
                    UNION ALL
                    SELECT ch.ClipadId, ch.LastSync, ch.LastSyncExternal, ch.IsDeleted,
                    C.Id, C.ModifiedOn, Name FROM ClipadProjectHeader ch
                    LEFT JOIN Project C
                    ON ch.ProjectId = C.Id
                    WHERE UserId = @userId AND ch.IsRemoved=0";

            public const string ExistsQuery = @"SELECT COUNT(*) FROM ClipadProjectHeader WHERE UserId=@userId AND ProjectId=@projectId";

            public const string LoadByProjectIdAndUserIdQuery = @"SELECT * FROM ClipadProjectHeader WHERE ProjectId = @projectId AND UserId = @userId AND IsRemoved=0";

            public static string LoadByIdQuery = @"SELECT * FROM ClipadProjectHeader WHERE UserId = @userId AND Id = @id AND IsRemoved=0";

            public static string LoadByClipadIdQuery = @"SELECT * FROM ClipadProjectHeader WHERE UserId = @userId AND ClipadId=@clipadId AND IsRemoved=0";

            public static string LoadByUserIdQuery = @"SELECT * FROM ClipadProjectHeader WHERE UserId = @userId And IsRemoved=0";
            #endregion
        }

        /// <summary>
        /// Statements for ContactSyncExclusion, which stores per-user ExcludeAdd, ExcludeUpdate and
        /// ExcludeDelete flags for contacts.
        /// </summary>
        public class ContactSyncExclusions
        {
            #region ContactSyncExclusion
            /// <summary>
            /// Builds the user's effective contact exclusion list from three sources: their live
            /// ContactSyncExclusion rows; contacts shared with them, flagged ExcludeDelete only;
            /// and live contacts they own that sit on the right of a live Contact-to-Contact Link,
            /// also ExcludeDelete only. UNION compares all four columns, so one contact can come
            /// back more than once: a stored row (1, 1, 0) and a share row (0, 0, 1) for the same
            /// EntityId give two rows, and both reach the caller.
            /// </summary>
            public const string LoadAllQuery = @"
                Select EntityId,ExcludeAdd,ExcludeUpdate,ExcludeDelete From ContactSyncExclusion where UserId=@userId And IsRemoved=0
                Union
                Select EntityId, 0 ExcludeAdd, 0 ExcludeUpdate, 1 ExcludeDelete From SharedEntity where UserId=@userId And EntityType='Contact' And IsRemoved=0
                Union
                Select C.Id EntityId, 0 ExcludeAdd, 0 ExcludeUpdate, 1 ExcludeDelete  From EntityRelation ER
                Left Join Contact C
                On
                C.Id = ER.RightId
                Where Type='Link' And  LeftType='Contact' And RightType='Contact' And C.IsRemoved=0 And ER.IsRemoved=0
                And C.OwnerId=@userId";

            public const string LoadByUserIdAndEntityId = "Select * From ContactSyncExclusion where UserId=@userId and EntityId=@entityId And IsRemoved=0";
            #endregion
        }

        /// <summary>
        /// Statements for ContactSyncOutlookExclusion; unlike ContactSyncExclusions, nothing is
        /// derived from shares or links.
        /// </summary>
        public class ContactSyncOutlookExclusions
        {
            #region ContactSyncOutlookExclusion
            /// <summary>
            /// Returns the user's live stored exclusion flags, one row per stored row.
            /// </summary>
            public const string LoadAllQuery = @"
                Select EntityId,ExcludeAdd,ExcludeUpdate,ExcludeDelete From ContactSyncOutlookExclusion where UserId=@userId And IsRemoved=0
                ";

            public const string LoadByUserIdAndEntityId = "Select * From ContactSyncOutlookExclusion where UserId=@userId and EntityId=@entityId And IsRemoved=0";
            #endregion
        }

        /// <summary>
        /// Statements for ClipadContactSyncExclusion, shaped like ContactSyncExclusions.
        /// </summary>
        public class ClipadContactSyncExclusions
        {
            #region ClipadContactSyncExclusion
            /// <summary>
            /// Same three-source union as ContactSyncExclusions.LoadAllQuery with
            /// ClipadContactSyncExclusion as the stored source; shared contacts and owned contacts
            /// on the right of a live Link get ExcludeDelete only, and a contact can appear once
            /// per distinct flag set.
            /// </summary>
            public const string LoadAllQuery = @"
                Select EntityId,ExcludeAdd,ExcludeUpdate,ExcludeDelete From ClipadContactSyncExclusion where UserId=@userId And IsRemoved=0
                Union
                Select EntityId, 0 ExcludeAdd, 0 ExcludeUpdate, 1 ExcludeDelete From SharedEntity where UserId=@userId And EntityType='Contact' And IsRemoved=0
                Union
                Select C.Id EntityId, 0 ExcludeAdd, 0 ExcludeUpdate, 1 ExcludeDelete  From EntityRelation ER
                Left Join Contact C
                On
                C.Id = ER.RightId
                Where Type='Link' And  LeftType='Contact' And RightType='Contact' And C.IsRemoved=0 And ER.IsRemoved=0
                And C.OwnerId=@userId";

            public const string LoadByUserIdAndEntityId = "Select * From ClipadContactSyncExclusion where UserId=@userId and EntityId=@entityId And IsRemoved=0";
            #endregion
        }

        /// <summary>
        /// Statements for ClipadContactSyncClipadExclusion, read as stored with no derived rows.
        /// </summary>
        public class ClipadContactSyncClipadExclusions
        {
            #region ClipadContactSyncClipadExclusion
            /// <summary>
            /// Returns the user's live stored exclusion flags.
            /// </summary>
            public const string LoadAllQuery = @"
                Select EntityId,ExcludeAdd,ExcludeUpdate,ExcludeDelete From ClipadContactSyncClipadExclusion where UserId=@userId And IsRemoved=0
                ";

            public const string LoadByUserIdAndEntityId = "Select * From ClipadContactSyncClipadExclusion where UserId=@userId and EntityId=@entityId And IsRemoved=0";
            #endregion
        }

        /// <summary>
        /// Project exclusions for the Clipad sync, derived like the contact ones but from Project
        /// shares and Project-to-Project links.
        /// </summary>
        public class ClipadProjectSyncExclusions
        {
            #region ClipadProjectSyncExclusion
            public const string LoadAllQuery = @"
                Select EntityId,ExcludeAdd,ExcludeUpdate,ExcludeDelete From ClipadProjectSyncExclusion where UserId=@userId And IsRemoved=0
                Union
                Select EntityId, 0 ExcludeAdd, 0 ExcludeUpdate, 1 ExcludeDelete From SharedEntity where UserId=@userId And EntityType='Project' And IsRemoved=0
                Union
                Select C.Id EntityId, 0 ExcludeAdd, 0 ExcludeUpdate, 1 ExcludeDelete  From EntityRelation ER
                Left Join Project C
                On
                C.Id = ER.RightId
                Where Type='Link' And  LeftType='Project' And RightType='Project' And C.IsRemoved=0 And ER.IsRemoved=0
                And C.OwnerId=@userId";

            public const string LoadByUserIdAndEntityId = "Select * From ClipadProjectSyncExclusion where UserId=@userId and EntityId=@entityId And IsRemoved=0";
            #endregion
        }

        /// <summary>
        /// Statements for ClipadProjectSyncClipadExclusion, read as stored.
        /// </summary>
        public class ClipadProjectSyncClipadExclusions
        {
            #region ClipadProjectSyncClipadExclusion
            /// <summary>
            /// Returns the user's live stored flags, with no derived rows.
            /// </summary>
            public const string LoadAllQuery = @"
                Select EntityId,ExcludeAdd,ExcludeUpdate,ExcludeDelete From ClipadProjectSyncClipadExclusion where UserId=@userId And IsRemoved=0
                ";
            public const string LoadByUserIdAndEntityId = "Select * From ClipadProjectSyncClipadExclusion where UserId=@userId and EntityId=@entityId And IsRemoved=0";
            #endregion
        }

        /// <summary>
        /// Statements for ProjectSyncExclusion, derived like ClipadProjectSyncExclusions.
        /// </summary>
        public class ProjectSyncExclusions
        {
            #region ProjectSyncExclusion
            /// <summary>
            /// Same three-source union as ClipadProjectSyncExclusions.LoadAllQuery with
            /// ProjectSyncExclusion as the stored source.
            /// </summary>
            public const string LoadAllQuery = @"
                Select EntityId,ExcludeAdd,ExcludeUpdate,ExcludeDelete From ProjectSyncExclusion where UserId=@userId And IsRemoved=0
                Union
                Select EntityId, 0 ExcludeAdd, 0 ExcludeUpdate, 1 ExcludeDelete From SharedEntity where UserId=@userId And EntityType='Project' And IsRemoved=0
                Union
                Select C.Id EntityId, 0 ExcludeAdd, 0 ExcludeUpdate, 1 ExcludeDelete  From EntityRelation ER
                Left Join Project C
                On
                C.Id = ER.RightId
                Where Type='Link' And  LeftType='Project' And RightType='Project' And C.IsRemoved=0 And ER.IsRemoved=0
                And C.OwnerId=@userId";

            public const string LoadByUserIdAndEntityId = "Select * From ProjectSyncExclusion where UserId=@userId and EntityId=@entityId And IsRemoved=0";
            #endregion
        }

        public class CategorySyncExclusions
        {
            #region CategorySyncExclusion
            public const string LoadAllQuery = @"
                Select EntityId,ExcludeAdd,ExcludeUpdate,ExcludeDelete From CategorySyncExclusion where UserId=@User_Id And IsRemoved=0
                ";

            public const string LoadQuery = "Select * From CategorySyncExclusion where UserId=@User_Id and EntityId=@Entity_Id And IsRemoved=0";
            #endregion
        }

        /// <summary>
        /// Counterpart of CategorySyncExclusions over the CategorySyncOutlookExclusion table, with
        /// the same underscore parameter names.
        /// </summary>
        public class CategorySyncOutlookExclusions
        {
            #region CategorySyncOutlookExclusion
            public const string LoadAllQuery = @"
                Select EntityId,ExcludeAdd,ExcludeUpdate,ExcludeDelete From CategorySyncOutlookExclusion where UserId=@User_Id And IsRemoved=0
                ";

            public const string LoadQuery = "Select * From CategorySyncOutlookExclusion where UserId=@User_Id and EntityId=@Entity_Id And IsRemoved=0";
            #endregion
        }

        public class CompanyHeaders
        {
            #region CompanyHeader
            public const string LoadAllQuery = @"
                Select Id, ModifiedOn From Company where OwnerId=@User_Id And IsRemoved=0
                Union
                Select C.Id, C.ModifiedOn From Company C, SharedEntity S
                where C.Id=S.EntityId And S.UserId=@User_Id And S.EntityType='Company' And S.IsRemoved=0 And C.IsRemoved=0";
            #endregion
        }

        public class GoogleContactHeaders
        {
            #region GoogleContactHeader
            public const string LoadByIdQuery = "Select * From GoogleContactHeader where UserId=@User_Id And EmailAddress=@EmailAddress And Id=@Id";

            public const string LoadByGoogleIdQuery = "Select * From GoogleContactHeader where UserId=@User_Id And EmailAddress=@EmailAddress And GoogleId=@GoogleId";

            public const string LoadByUserIdAndIdQuery = "Select * From GoogleContactHeader where UserId=@User_Id And Id=@Id";

            public const string LoadByUserIdAndEmailAddressQuery = "Select * From GoogleContactHeader where UserId=@User_Id And EmailAddress=@EmailAddress";

            /// <summary>
            /// Same text as LoadByUserIdAndEmailAddressQuery: both are const, so the compiler
            /// copies the string and the two cannot drift apart.
            /// </summary>
            public const string LoadAllByEmailAddressQuery = LoadByUserIdAndEmailAddressQuery;

            public const string LoadAllEmailAddressesQuery = "Select Header_Id, EmailAddress From GoogleContactHeaderEmailAddress where UserId=@User_Id";
            #endregion
        }

        /// <summary>
        /// Membership tests shared by Contact and Company; each returns a COUNT to compare with
        /// zero.
        /// </summary>
        public class EntityBase
        {
            public static readonly string IsSystemEntity = @"
                Select Count(*) From EntityRelation A Left Join EntityRelation B On B.Type='Business' And B.LeftType='Company' And B.RightType='Contact' And B.RightId=A.LeftId And B.IsRemoved=0
                WHERE A.Type='Admin' And A.LeftType='Contact' And A.RightType='User' And A.IsRemoved=0 And (@entityType='Contact' And A.LeftId=@entityId Or @entityType='Company' And B.LeftId=@entityId)
            ";

            public static readonly string InUserContactList = @"Select Count(*) From (Select Id From Contact
Where Id In(@entityId) And OwnerId=@userId And IsRemoved=0
Union
Select Distinct Entityid
From SharedEntity
Where Entityid In (@entityId) And Userid=@userId And Entitytype='Contact' And IsRemoved=0
Union
Select Distinct RightId
From EntityRelation
Where RightId In (@entityId) And Type='Link' And   LeftType='Contact' And
RightType='Contact' And IsRemoved=0) T";

            /// <summary>
            /// Company version of InUserContactList: owned and live, shared by a live Company-type
            /// row, or on the left of any live Company-to-Contact Business relation. As there,
            /// UNION reduces the branches to one row at most, so the count is 0 or 1.
            /// </summary>
            public static string InUserCompanyList = @"Select Count(*) From (Select Id From Company
Where Id In(@entityId) And OwnerId=@userId And IsRemoved=0
Union
Select Entityid
From SharedEntity
Where Entityid In (@entityId) And Userid=@userId And Entitytype='Company' And IsRemoved=0
Union
Select LeftId
FROM EntityRelation
Where LeftId In (@entityId) And Type='Business' And
LeftType='Company' And RightType='Contact' And IsRemoved=0) T
";
        }

        /// <summary>
        /// Role lookups. Role membership is a live Admin relation from a User on the left to a Role
        /// on the right.
        /// </summary>
        public class Role
        {
            public static string HasUsersQuery = @"Select Count(*) From EntityRelation Where
RightId=@roleId And RightType='Role'
And Type='Admin' And LeftType='User' And IsRemoved=0";

            public static readonly string EmailsFromRoleIdQuery = @"SELECT E.Email FROM Email E, EntityRelation R, [User] U
                WHERE R.LeftType = 'User' AND R.RightType = 'Role' AND R.Type = 'Admin' AND
                        R.IsRemoved = 0 AND E.IsRemoved = 0 AND E.IsDefault = 1 AND U.IsRemoved = 0 AND
                        R.LeftId = E.ParentId AND U.Email = E.Email AND U.IsDisabled = 0 AND
                        R.RightId = @roleId";

            public static readonly string HasAdminQuery = @"
                SELECT COUNT(*)
                FROM EntityRelation R
                WHERE
                R.LeftType = 'User' AND R.RightType = 'Role' AND R.RightId = @adminRoleId AND
                R.Type = 'Admin' AND R.IsRemoved = 0";

            public static readonly string UserIdsFromRoleIdQuery = @"
                SELECT E.Id 
                FROM EntityRelation ER, [User] E
                WHERE
                ER.LeftType = 'User' AND ER.LeftId = E.Id AND ER.RightType = 'Role' AND ER.RightId = @roleId
                AND ER.Type = 'Admin' AND ER.IsRemoved = 0
            ";
        }

        /// <summary>
        /// Project queries: owned and shared listings, single loads, the recycle listing, and index
        /// batches keyed by project or by category.
        /// </summary>
        public class Project
        {
            #region Load
            public const string LoadAllProjectsByUserId = @"SELECT * FROM (SELECT P.Id, P.Name, P.OwnerId, P.AllowEditStatus, P.AllowEditPercentComplete, P.AllowEditAll,
                        PC.IconIndex, PC.Name TypeName, P.AllowItemPanels,
                        P.Status, P.Priority, P.StartDate,
                        P.DueDate, P.PercentComplete, P.Timestamp, P.TypeId, P.IsDisabled
                FROM Project P
                LEFT JOIN ProjectType PC
                ON P.TypeId = PC.Id
                WHERE P.OwnerId=@userId1 AND P.IsRemoved = 0
                UNION
                SELECT P.Id, P.Name, P.OwnerId, P.AllowEditStatus, P.AllowEditPercentComplete, P.AllowEditAll,
                        PC.IconIndex, PC.Name TypeName, P.AllowItemPanels,
                        P.Status, P.Priority, P.StartDate,
                        P.DueDate, P.PercentComplete, P.Timestamp, P.TypeId, P.IsDisabled
                FROM Project P
                LEFT JOIN ProjectType PC
                ON P.TypeId = PC.Id
                WHERE P.Id IN
                (
                    SELECT EntityId FROM SharedEntity WHERE UserId=@userId1 AND EntityType='Project' AND IsRemoved=0
                )
                AND P.IsRemoved = 0
                ) TempProject
                Order By Timestamp desc";

            /// <summary>
            /// Same as LoadAllProjectsByUserId with PercentComplete &lt; 100 in both branches; a
            /// project at 100 fails that test, and so does one whose PercentComplete is NULL.
            /// </summary>
            public const string LoadAllProjectsByUserIdNotCompleted = @"SELECT * FROM (SELECT P.Id, P.Name, P.OwnerId, P.AllowEditStatus, P.AllowEditPercentComplete, P.AllowEditAll,
                        PC.IconIndex, PC.Name TypeName, P.AllowItemPanels,
                        P.Status, P.Priority, P.StartDate,
                        P.DueDate, P.PercentComplete, P.Timestamp, P.TypeId, P.IsDisabled
                FROM Project P
                LEFT JOIN ProjectType PC
                ON P.TypeId = PC.Id
                WHERE P.OwnerId=@userId1 AND P.IsRemoved = 0 AND P.PercentComplete < 100
                UNION
                SELECT P.Id, P.Name, P.OwnerId, P.AllowEditStatus, P.AllowEditPercentComplete, P.AllowEditAll,
                        PC.IconIndex, PC.Name TypeName, P.AllowItemPanels,
                        P.Status, P.Priority, P.StartDate,
                        P.DueDate, P.PercentComplete, P.Timestamp, P.TypeId, P.IsDisabled
                FROM Project P
                LEFT JOIN ProjectType PC
                ON P.TypeId = PC.Id
                WHERE P.Id IN
                (
                    SELECT EntityId FROM SharedEntity WHERE UserId=@userId1 AND EntityType='Project' AND IsRemoved=0
                )
                AND P.IsRemoved = 0 AND P.PercentComplete < 100
                ) TempProject
                Order By Timestamp desc";

            public const string ProjectFromTicketIdQuery = @"SELECT  P.Id, P.Name, OwnerId, P.AllowEditStatus, P.AllowEditPercentComplete, P.AllowEditAll,
                        PC.IconIndex, PC.Name TypeName, P.AllowItemPanels,
                        P.Status, P.Priority, P.StartDate,
                        P.DueDate, P.PercentComplete, P.TypeId, P.IsDisabled
                FROM Project P
                LEFT JOIN ProjectType PC
                on P.TypeId = PC.Id
                WHERE TicketId=@ticketId AND P.IsRemoved=0";

            public const string ProjectFromProjectIdQuery = @"
                SELECT  P.Id, P.Name, OwnerId, P.AllowEditStatus, P.AllowEditPercentComplete, P.AllowEditAll,
                        PC.IconIndex, 
                        PC.Name TypeName, P.AllowItemPanels,
                        P.Status, P.Priority, P.StartDate,
                        P.DueDate, P.PercentComplete, P.TypeId, P.IsDisabled
                FROM Project P
                LEFT JOIN ProjectType PC
                on P.TypeId = PC.Id
                WHERE P.Id=@projectId
            ";
            #endregion

            #region Recycle

            /// <summary>
            /// Lists removed projects (IsRemoved = 1), exposing OwnerId as LeftId and building
            /// AuthorName from the contact linked to the owner by an Admin Contact-to-User
            /// relation. The joins are inner, so a project whose owner has no such contact is
            /// absent, and one with two such contacts appears twice. Under SQL Server's default
            /// CONCAT_NULL_YIELDS_NULL setting a NULL first or last name makes AuthorName NULL.
            /// </summary>
            public const string ReadAllProjectsQuery = @"
                SELECT Project.Id ProjectId, Project.Name Name, Project.TicketId TicketId,
                            Project.CreateTime CreateTime, Project.OwnerId LeftId,
                            Contact.FirstName + ' ' + Contact.LastName AuthorName
                FROM        Project, EntityRelation, Contact
                WHERE       Project.IsRemoved=1 AND
                            EntityRelation.LeftType='Contact' AND EntityRelation.RightType='User' AND
                            EntityRelation.RightId=Project.OwnerId AND EntityRelation.Type='Admin' AND
                            Contact.Id=EntityRelation.LeftId
            ";
            #endregion

            #region Index

            /// <summary>
            /// Returns the ids of live projects with RequireReIndex = 1, the input set for the
            /// project index run.
            /// </summary>
            public static readonly string ListAllRequiredIndexProjectIdsQuery = @"
                SELECT Id FROM Project WHERE IsRemoved=0 AND RequireReIndex = 1";
            #endregion

            public static readonly string UpdateIndexField = @"
                UPDATE Project SET Revision = @revision, RequireReIndex = 0, IndexUpdateTime=@indexTime
                WHERE Id = @Id";

            public static readonly string SetReIndexFlag = @"
                UPDATE Project SET RequireReIndex = 1, Revision = @revision
                WHERE Id = @Id";


            public static readonly string AllUsersProjectIsSharedWith = @"
                SELECT UserId FROM SharedEntity WHERE EntityType = 'Project' AND EntityId = @Id
            ";


            public static readonly string UpdateReIndexProject = @"
                UPDATE Email 
                SET RequireReIndex = 1, RequireCheckReIndex = 1, Revision = @revision
                WHERE ParentId = @parentId";

            public static readonly string UpdateEmailIndexUpdateByProjectIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Email SET Revision = '', UpdateIndex = 1
                WHERE Id IN (
                                SELECT E.Id
                                FROM Email E
                                    -- From Business Relation
                                    INNER JOIN PropertyRelation C
                                    ON E.Id = (CASE WHEN C.RightType='EmailAddress' THEN C.Rightid END)
                                    AND C.LeftId IN (SELECT RightId FROM EntityRelation 
                                                            WHERE IsRemoved=0 AND Type = 'Member' AND LeftType='Project'
                                                            AND LeftId=@projectId)
                                    AND E.IsRemoved= 0
                                )
                ";

            public static string UpdateCalendarIndexUpdateByProjectIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Calendar SET Revision = '', UpdateIndex = 1
                WHERE Id IN (
                                SELECT D.Id
                                FROM Calendar D
                                                                WHERE (D.EntityType='Project' AND D.EntityId IN (SELECT RightId FROM EntityRelation 
                                                            WHERE IsRemoved=0 AND Type = 'Member' AND LeftType='Project'
                                                            AND LeftId=@projectId))
                    
                                )
                ";

            /// <summary>
            /// Document counterpart of UpdateCalendarIndexUpdateByProjectIdQuery with the same
            /// match and flags.
            /// </summary>
            public static string UpdateDocumentIndexUpdateByProjectIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Document SET Revision = '', UpdateIndex = 1
                WHERE Id IN (
                                SELECT D.Id
                                FROM Document D
                                WHERE (D.EntityType='Project' AND D.EntityId IN (SELECT RightId FROM EntityRelation 
                                                            WHERE IsRemoved=0 AND Type = 'Member' AND LeftType='Project'
                                                            AND LeftId=@projectId))
                                )
                ";

            public static string UpdateContactIndexUpdateByProjectIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Contact SET Revision = '', RequireReIndex = 1, RequireCheckReIndex = 1
                WHERE Id IN (
                                SELECT D.Id
                                FROM Contact D
                                                                WHERE (IsRemoved=0) AND (D.Id IN (SELECT RightId FROM EntityRelation 
                                                            WHERE IsRemoved=0 AND Type = 'Member' AND LeftType='Project'
                                                            AND RightType='Contact' AND LeftId=@projectId))
                    
                                )
                ";

            public static string UpdateCompanyIndexUpdateByProjectIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Company SET Revision = '', RequireReIndex = 1, RequireCheckReIndex = 1
                WHERE Id IN (
                                SELECT D.Id
                                FROM Company D
                                                                WHERE (IsRemoved=0) AND (D.Id IN 
                                                                    (SELECT RightId FROM EntityRelation 
                                                                    WHERE IsRemoved=0 AND Type = 'Member' AND LeftType='Project'
                                                                    AND RightType='Company' AND LeftId=@projectId)
                                                                OR D.Id IN (SELECT R.RightId 
                                                                        FROM EntityRelation R, EntityRelation M
                                                                        WHERE R.IsRemoved=0 AND R.Type = 'Business' AND 
                                                                            R.LeftType='Company' AND R.RightType='Contact' 
                                                                            AND R.LeftId=M.RightId
                                                                            AND M.RightType='Contact' 
                                                                            AND M.Type = 'Member'
                                                                            AND M.LeftType='Project'
                                                                            AND M.LeftId=@projectId))
                    
                                )
                ";

            public static readonly string UpdateEmailIndexUpdateByCategoryIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Email SET RequireReIndex = 1, Revision = '',
                                CategoryId = (SELECT SET::CategoryId FROM Category WHERE Id=@categoryId)
                WHERE Id IN (
                    SELECT E.Id
                                FROM Email E
                                    -- From Business Relation
                                    INNER JOIN PropertyRelation C
                                    ON E.Id = (CASE WHEN C.RightType='EmailAddress' THEN C.Rightid END)
                                    AND C.LeftId IN 
                                    (SELECT Rightid FROM EntityRelation 
                                                                    WHERE Type='Member' AND LeftType='Project' AND 
                                                                    RightType='Contact' AND IsRemoved=0
                                                                    AND LeftId IN (SELECT P.Id 
                                                                        FROM Project P, EntityRelation r
                                                                        WHERE r.LeftType = 'Project' AND r.RightType = 'Category'
                                                                        AND r.IsRemoved = 0 
                                                                        AND r.RightId = @categoryId
                                                                        AND r.LeftId=P.Id)                    
                                    UNION
                                             SELECT Rightid 
                                             FROM EntityRelation 
                                             WHERE Type='Member' AND LeftType='Project' AND RightType='Contact' 
                                            AND IsRemoved=0
                                             AND Rightid IN (SELECT Rightid FROM EntityRelation 
                                                            WHERE Type='Business' AND LeftType='Company' AND 
                                                                RightType='Contact' AND IsRemoved=0
                                                                AND Leftid IN (Select Rightid 
                                                                        FROM EntityRelation 
                                                                        WHERE Type='Member' AND LeftType='Project' AND 
                                                                        RightType='Company'
                                                                        AND LeftId IN (SELECT P.Id 
                                                                        FROM Project P, EntityRelation r
                                                                        WHERE r.LeftType = 'Project' AND r.RightType = 'Category'
                                                                        AND r.IsRemoved = 0 
                                                                        AND r.RightId = @categoryId
                                                                        AND r.LeftId=P.Id)                    
                )                
                                    ))
                                    AND E.IsRemoved= 0
                                -- From Business Relation
                                WHERE
                C.LeftId IN 
                                (
                                            SELECT C.LeftId From PropertyRelation C
                                    LEFT Join SharedEntity D
                                    ON
                                    D.UserId=@userId AND C.LeftType=D.EntityType AND
                                    C.LeftId=D.EntityId
                                    Where 
                                    D.IsRemoved=0 And
                                    C.IsRemoved=0
                                    AND 
                                    d.SET::CategoryId.IndexOf(@categoryId) > -1 AND
                                    LeftType='Project' AND
                                    Righttype='EmailAddress'
                                ))
                )
                ";

            public static string UpdateCalendarIndexUpdateByCategoryIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Calendar SET RequireReIndex =1, Revision='',
                                    CategoryId = (SELECT SET::CategoryId FROM Category WHERE Id=@categoryId)
                WHERE Id IN (
                                SELECT D.Id
                                FROM 
                                    Calendar D
                                WHERE(D.EntityType='Project' AND D.EntityId IN 
                                        (SELECT P.Id 
                                            FROM Project P,EntityRelation r
                                            WHERE 
                                                r.LeftType = 'Project' AND r.RightType = 'Category'
                                                AND r.IsRemoved = 0 
                                                AND r.RightId = @categoryId
                                                AND r.LeftId=P.Id
                                        ))
                                OR (D.EntityType='Project' AND D.EntityId IN 
                                        (SELECT LeftId FROM EntityRelation 
                                                                    WHERE Type='Member' AND LeftType='Project' AND RightType='Contact'
                                                                AND RightId IN (SELECT C.Id 
                                                FROM Contact C, EntityRelation r
                                                WHERE r.LeftType='Contact' AND r.RightType='Category' AND
                                                r.IsRemoved=0 AND r.RightId=@categoryId And
                                                r.LeftId=C.Id)
                                    )
                                OR (D.EntityType='Project' AND D.EntityId IN 
                                        (SELECT LeftId FROM EntityRelation 
                                                                    WHERE Type='Member' AND LeftType='Project' AND RightType='Company'
                                                                AND RightId IN (SELECT C.Id 
                                                FROM Company C, EntityRelation r
                                                WHERE r.LeftType='Company' AND r.RightType='Category' AND
                                                r.IsRemoved=0 AND r.RightId=@categoryId And
                                                r.LeftId=C.Id)
                                    )
                                )
                )
                ";

            public static string UpdateDocumentIndexUpdateByCategoryIdQuery = @"
                SET NOCOUNT ON;
                UPDATE Document SET UpdateIndex = 1
                WHERE Id IN (
                                SELECT D.Id
                                FROM 
                                    Document D
                                WHERE D.EntityType='Project' AND (
                                    D.EntityId IN (
                                                            SELECT Rightid FROM EntityRelation WHERE Type='Member' AND LeftType='Project' AND 
                                                                RightType='Contact' AND IsRemoved=0
                                                                AND Leftid IN (SELECT P.Id 
                                                                FROM Project P, EntityRelation r
                                                                WHERE r.LeftType = 'Project' AND r.RightType = 'Category'
                                                                AND r.IsRemoved = 0 
                                                                AND r.RightId = @categoryId
                                                                AND r.LeftId=P.Id)
                                    )
                                    OR (D.EntityId IN (
                                                            SELECT Rightid 
                                                            FROM EntityRelation 
                                                            WHERE Type='Member' AND LeftType='Project' AND 
                                                                RightType='Contact' AND IsRemoved=0
                                                             AND Rightid IN (SELECT Rightid FROM EntityRelation 
                                                                            WHERE Type='Business' AND LeftType='Company' AND 
                                                                                RightType='Contact' AND IsRemoved=0
                                                                                AND Leftid IN (Select Rightid 
                                                                                        FROM EntityRelation 
                                                                                        WHERE Type='Member' AND LeftType='Project' AND 
                                                                                        RightType='Company'
                                                                                        AND LeftId IN (SELECT P.Id 
                                                                                        FROM Project P, EntityRelation r
                                                                                        WHERE r.LeftType = 'Project' AND r.RightType = 'Category'
                                                                                        AND r.IsRemoved = 0 
                                                                                        AND r.RightId = @categoryId
                                                                                        AND r.LeftId=P.Id)                   
                                                ))
                                    )
                    )
                                UNION
                                 SELECT D.Id
                                FROM 
                                    Document D
                                WHERE D.EntityType='Contact' AND 
                                                    (D.EntityId IN ( SELECT Id 
                                                                    FROM Contact C, EntityRelation r
                                                                    WHERE 
																		r.LeftType = 'Contact' AND r.RightType = 'Category'
																		AND r.IsRemoved = 0
																		AND r.RightId = @categoryId
																		AND r.LeftId=C.Id)
                                    )
                )
                ";

            /// <summary>
            /// Returns the ids in ProjectIndex with no live Project row, once each because of GROUP
            /// BY.
            /// </summary>
            public static string ListAllRequiredDeletedProjectQuery = @"
                SELECT Id FROM ProjectIndex 
                WHERE Id NOT IN
                (
                    SELECT Id FROM Project WHERE IsRemoved=0
                ) GROUP BY Id
                ";
        }

        /// <summary>
        /// Lookups for project properties.
        /// </summary>
        public class ProjectProperty
        {
            #region Loading

            public static readonly string IsProjectPropertyInUseQuery = @"
            
                SELECT COUNT(*) FROM Project 
                WHERE  IsRemoved = 0 AND PropertyId = @PropertyId
            ";

            #endregion
        }


        public class ProjectParticipant
        {
            #region ProjectParticipant

            // All project participants in the Projects Shared by User
            public const string ProjectParticipantByUserQuery = @"
                SELECT E.LeftId ProjectId, E.RightType ParticipantType, E.RightId ParticipantId,
                        J.OwnerId OwnerId INTO #Q 
                        FROM EntityRelation E
                JOIN SharedEntity SE ON E.Leftid = SE.Entityid AND SE.IsRemoved=0
                JOIN Project J ON J.Id = SE.EntityId
                WHERE J.AllowEditAll = 1 AND SE.EntityType = 'Project' AND SE.UserId=@userId2 AND 
                    E.LeftType='Project' AND E.Type='Member' AND E.IsRemoved=0 AND J.IsRemoved = 0

                SELECT  Distinct E.LeftId ProjectId, E.RightType ParticipantType, E.RightId ParticipantId,
                        J.OwnerId OwnerId
                FROM     EntityRelation E
                JOIN Project J ON E.Leftid = J.Id
                WHERE    E.LeftType='Project' AND E.Type='Member' AND E.IsRemoved=0 AND 
                (J.OwnerId = @userId1) AND J.IsRemoved = 0
                UNION
                select distinct ProjectId, ParticipantType, ParticipantId, OwnerId from #q                
                DROP TABLE #Q
                ";

            // All Project Participants in the given Project
            public const string AllProjectParticipantsQuery = @"
                SELECT  Distinct  A.LeftId ProjectId, A.RightType ParticipantType, A.RightId ParticipantId, (SELECT OwnerId FROM Project WHERE Id = A.LeftId) OwnerId
                FROM     EntityRelation A
                WHERE    A.LeftType='Project' AND A.LeftId = @projectId AND A.Type='Member' AND A.IsRemoved=0                
            ";

            // Relation Contact and Company with Project
            public const string ProjectParticipantQuery = @"
                SELECT  LeftType ParticipantType, LeftId ParticipantId
                FROM    EntityRelation
                WHERE   Type='Member' AND RightType='Project' AND RightId=@projectId			
            ";


            public const string ProjectParticipantSystemContactIdQuery = @"
                SELECT  A.RightId
                FROM    EntityRelation A, EntityRelation C
                WHERE   A.Type='Member' AND A.LeftType='Project' AND 
                            A.LeftId=@projectId AND A.RightType='Contact' AND
                            C.Type='Admin' AND C.LeftType='Contact' AND 
                            C.LeftId=A.RightId AND
                            C.RightType='User' AND C.IsRemoved=0
            ";


            // Relation participant in system with company and Contact
            public const string ProjectParticipantSystemQuery = @"
                SELECT LinkER.RightType ParticipantType, LinkER.RightId ParticipantId, 
                        MemberER.RightType LinkType, MemberER.RightId LinkId, 
                        C.OwnerId
                FROM EntityRelation MemberER, EntityRelation LinkER, Contact C
                WHERE MemberER.Type='Member' AND MemberER.LeftType='Project' AND MemberER.LeftId=@projectId AND
                    LinkER.Type='Link' AND LinkER.LeftType=MemberER.RightType AND LinkER.LeftId=MemberER.RightId AND
                    C.OwnerId=@userId AND LinkER.RightType='Contact' AND C.Id=LinkER.RightId AND C.IsRemoved=0
                UNION
                SELECT LinkER.RightType ParticipantType, LinkER.RightId ParticipantId, 
                        MemberER.RightType LinkType, MemberER.RightId LinkId, 
                        C.OwnerId
                FROM EntityRelation MemberER, EntityRelation LinkER, Company C
                WHERE MemberER.Type='Member' AND MemberER.LeftType='Project' AND MemberER.LeftId=@projectId AND
                    LinkER.Type='Link' AND LinkER.LeftType=MemberER.RightType AND LinkER.LeftId=MemberER.RightId AND
                    C.OwnerId=@userId AND LinkER.RightType='Company' AND C.Id=LinkER.RightId AND C.IsRemoved=0
            ";

            public const string ProjectParticipantSystemUserIdQuery = @"
                SELECT  B.RightId UserId
                FROM    EntityRelation A, EntityRelation B
                WHERE   A.Type='Member' AND A.LeftType='Project' AND 
                            A.LeftId=@projectId AND A.RightType='Contact' AND
                            B.Type='Admin' AND B.LeftType='Contact' AND B.LeftId=A.RightId
            ";
            #endregion
        }

        /// <summary>
        /// User lookups. Several group by U.Id with MAX over the other columns so that rows
        /// multiplied by one-to-many joins collapse to one row per user.
        /// </summary>
        public class User
        {
            public static readonly string UserFromEmailAddressQuery = @"Select U.Id, MAX(U.UserName) UserName,MAX(U.IsDisabled) IsDisabled,MAX(U.RegisterTime) RegisterTime,MAX(U.AutoLoginKey) AutoLoginKey,
MAX(U.AutoLoginExpiry) AutoLoginExpiry,MAX(U.ApiKey) ApiKey,MAX(U.ApiKeyExpiry) ApiKeyExpiry,MAX(U.ActivationKey) ActivationKey,
MAX(U.RequireDataMigration) RequireDataMigration,MAX(U.ActivationExpiry) ActivationExpiry,MAX(U.LockoutStatus) LockoutStatus,MAX(U.PasswordFail) PasswordFail,MAX(U.LockoutExpiry) LockoutExpiry,
MAX(U.InitialLogin) InitialLogin,MAX(U.RequirePasswordChange) RequirePasswordChange,MAX(U.DisableForceChangePassword) DisableForceChangePassword,MAX(U.TrustedService) TrustedService,
MAX(U.AutoExpireSession) AutoExpireSession,MAX(U.RequireSubscription) RequireSubscription,MAX(U.CloudEmailSyncOnRefreshDone) CloudEmailSyncOnRefreshDone,MAX(U.CloudEmailSyncApiKey) CloudEmailSyncApiKey,
MAX(U.CloudEmailSyncApiKeyExpiry) CloudEmailSyncApiKeyExpiry,MAX(U.TimeZoneInfoId) TimeZoneInfoId,MAX(U.TimeZoneOffsetMinute) TimeZoneOffsetMinute,MAX(U.LicenseStatus) LicenseStatus,MAX(U.LastLogin) LastLogin,
MAX(U.DelayPasswordChange) DelayPasswordChange, MAX(UL.LanguageId) LanguageId, MAX(LL.LocaleId) LocaleId, MAX(UL.ProductKey) ProductKey, MAX(UL.Role) RoleId
FROM Email E
INNER JOIN [User] U
ON E.Email  = U.Email  AND E.IsDefault = 1 
LEFT JOIN UserLicense UL
ON U.Id = UL.Id
LEFT JOIN LanguageLocale LL
ON LL.LanguageId = UL.LanguageId AND LL.IsDefault = 1
Where E.Email=@email And E.RightId = '00000000-0000-0000-0000-000000000000' And E.IsRemoved = 0
group by U.Id";

            public static readonly string LoadAllUserShortIncludeDisabledQuery = @"Select U.Id, MAX(U.UserName) UserName,MAX(U.IsDisabled) IsDisabled,MAX(U.LastLogin) LastLogin,MAX(U.RegisterTime) RegisterTime,
 MAX(U.LicenseStatus) LicenseStatus,MAX(ULT.LicenseName) LicenseName,MAX(ULT.Fee) Fee,MAX(ULT.FreeTrialDays) FreeTrialDays,MAX(ULT.LicenseDays) LicenseDays,MAX(ULT.DowngradeableLicense) DowngradeableLicense,
MAX(ULT.LicenseGroup) LicenseGroup,MAX(ULT.SyncLimit) SyncLimit,MAX(ULT.SharingUserLimit) SharingUserLimit,MAX(ULT.CommonDataLimit) CommonDataLimit,
MAX(ULT.PrivateContactLimit) PrivateContactLimit,MAX(ULT.PrivateCompanyLimit) PrivateCompanyLimit,MAX(ULT.PrivateProjectLimit) PrivateProjectLimit, 
MAX(UL.ExpiryDate) ExpiryDate,MAX(UL.TrialDays) TrialDays,Count(Distinct P.Id) SyncCount, MAX([Count]) SharingCount, MAX(SystemLock) SystemLock, MAX(UL.ProductKey) ProductKey,
MAX(UL.Role) RoleId,MAX(RE.RoleName) RoleName,MAX(E.Email) Email,MAX(W.PhoneNumber) PhoneNumber, MAX(UL.CreatedUserId) CreatedUserId 
From  [User] U 
Left Join UserLicense UL
ON UL.Id = U.Id
Left Join LicenseType ULT
On ULT.LicenseId = UL.LicenseTypeId
Left Join PropertyRelation P
On
P.LeftType = 'Project' And P.RightType='User' And U.Id = P.RightId  And P.IsRemoved=0
Left Join
(
Select EntityId, UserId, Count(UserId) [Count] From SharedEntity
Group By EntityId, UserId  
) SE
On
SE.EntityId=U.Id And SE.UserId=@userId
Left Join
(
Select RightId UserId, Count(RightId) SystemLock From EntityRelation
Where RightType='User' And LeftType='User' And IsRemoved=0 Group by RightId  
) SL
On SL.UserId=U.Id
Left Join Role RE
On  RE.Id=UL.[Role]
Left Join Email E
On U.Email = E.Email AND E.IsDefault = 1
Left Join PropertyRelation WP
ON U.Id = WP.LeftId AND WP.LeftType = 'User' AND WP.RightType = 'PhoneNumber' AND WP.IsRemoved = 0 AND WP.IsDefault = 1
Left Join PhoneNumber W
ON W.Id = WP.RightId

Where U.RegisterTime != '' And U.RegisterTime IS NOT NULL And U.Id <> '00000000-0000-0000-0000-000000000000' And (Role <> 'System' OR Role IS NULL) And U.IsRemoved = 0 And E.IsRemoved = 0
GROUP BY U.Id";
                 
            /// <summary>
            /// Identical to LoadAllUserShortIncludeDisabledQuery with U.IsDisabled = 0 added, so
            /// disabled users are dropped; both texts need the same edits to keep their columns
            /// aligned.
            /// </summary>
            public static readonly string LoadAllUserShortExcludeDisabledQuery = @"Select U.Id, MAX(U.UserName) UserName,MAX(U.IsDisabled) IsDisabled,MAX(U.LastLogin) LastLogin,MAX(U.RegisterTime) RegisterTime,
 MAX(U.LicenseStatus) LicenseStatus,MAX(ULT.LicenseName) LicenseName,MAX(ULT.Fee) Fee,MAX(ULT.FreeTrialDays) FreeTrialDays,MAX(ULT.LicenseDays) LicenseDays,MAX(ULT.DowngradeableLicense) DowngradeableLicense,
MAX(ULT.LicenseGroup) LicenseGroup,MAX(ULT.SyncLimit) SyncLimit,MAX(ULT.SharingUserLimit) SharingUserLimit,MAX(ULT.CommonDataLimit) CommonDataLimit,
MAX(ULT.PrivateContactLimit) PrivateContactLimit,MAX(ULT.PrivateCompanyLimit) PrivateCompanyLimit,MAX(ULT.PrivateProjectLimit) PrivateProjectLimit, 
MAX(UL.ExpiryDate) ExpiryDate,MAX(UL.TrialDays) TrialDays,Count(Distinct P.Id) SyncCount, MAX([Count]) SharingCount, MAX(SystemLock) SystemLock, MAX(UL.ProductKey) ProductKey,
MAX(UL.Role) RoleId,MAX(RE.RoleName) RoleName,MAX(E.Email) Email,MAX(W.PhoneNumber) PhoneNumber, MAX(UL.CreatedUserId) CreatedUserId 
From  [User] U 
Left Join UserLicense UL
ON UL.Id = U.Id
Left Join LicenseType ULT
On ULT.LicenseId = UL.LicenseTypeId
Left Join PropertyRelation P
On
P.LeftType = 'Project' And P.RightType='User' And U.Id = P.RightId  And P.IsRemoved=0
Left Join
(
Select EntityId, UserId, Count(UserId) [Count] From SharedEntity
Group By EntityId, UserId  
) SE
On
SE.EntityId=U.Id And SE.UserId=@userId
Left Join
(
Select RightId UserId, Count(RightId) SystemLock From EntityRelation
Where RightType='User' And LeftType='User' And IsRemoved=0 Group by RightId  
) SL
On SL.UserId=U.Id
Left Join Role RE
On  RE.Id=UL.[Role]
Left Join Email E
On U.Email = E.Email AND E.IsDefault = 1
Left Join PropertyRelation WP
ON U.Id = WP.LeftId AND WP.LeftType = 'User' AND WP.RightType = 'PhoneNumber' AND WP.IsRemoved = 0 AND WP.IsDefault = 1
Left Join PhoneNumber W
ON W.Id = WP.RightId

Where U.RegisterTime != '' And U.RegisterTime IS NOT NULL And U.Id <> '00000000-0000-0000-0000-000000000000' And (Role <> 'System' OR Role IS NULL) And U.IsDisabled = 0 And U.IsRemoved = 0 And E.IsRemoved = 0
GROUP BY U.Id";
                                 
            /// <summary>
            /// Returns each user id with the address of a default, live Email row matching the
            /// user's Email, narrowed further by the Type and RightId tests as written; GROUP BY
            /// with MAX keeps one row per user.
            /// </summary>
            public static readonly string UserMiniFromAllQuery = @"Select U.Id, MAX(E.Email) Email FROM Email E
INNER JOIN [User] U
ON E.Email  = U.Email  AND E.IsDefault = 1 
Where Type='Admin' And RightId='00000000-0000-0000-0000-000000000000' And E.IsRemoved = 0 group by U.Id";

            public static readonly string UserShortFromContactIdQuery = @"Select U.Id, MAX(U.UserName) UserName, MAX(U.IsDisabled) IsDisabled, 
MAX(U.LastLogin) LastLogin, MAX(U.RegisterTime) RegisterTime, MAX(U.LicenseStatus) LicenseStatus,
MAX(C.FirstName) FirstName, MAX(C.LastName) LastName, MAX(PA.FullAddress) FullAddress, MAX(EM.Email) Email, 
MAX(PP.FilePath) FilePath, MAX(LinkER.LeftId) ContactSystemId, MAX(UL.LanguageId) LanguageId, MAX(UL.ProductKey) ProductKey, MAX(UL.Role) RoleId
From [User] U 
Left Join EntityRelation ER
On U.Id=ER.RightId
AND ER.Type='Admin' And ER.LeftType='Contact' And ER.RightType='User' And ER.IsRemoved=0
Left Join Contact C
On ER.LeftId=C.Id
LEFT JOIN PropertyRelation P ON P.LeftId=C.Id AND P.LeftType = 'Contact' AND P.RightType = 'EmailAddress' AND P.IsRemoved=0
LEFT JOIN EmailAddress EM ON P.RightId = EM.Id AND EM.IsDefault = 1        
LEFT JOIN PropertyRelation PR ON PR.LeftId=C.Id AND PR.LeftType = 'Contact' AND PR.RightType = 'PostAddress' AND PR.IsRemoved=0
LEFT JOIN PostAddress PA ON PR.RightId = PA.Id AND PA.IsDefault = 1        
LEFT JOIN PropertyRelation PI ON PI.LeftId=C.Id AND PI.LeftType = 'Contact' AND PI.RightType = 'Image' AND PI.IsRemoved=0
LEFT JOIN Image PP ON PP.Id = PI.RightId AND PP.IsDefault = 0        
LEFT JOIN UserLicense UL ON U.Id = UL.Id      
LEFT JOIN EntityRelation LinkER ON LinkER.RightId=C.Id AND LinkER.IsRemoved=0
                AND LinkER.LeftType='Contact' And LinkER.RightType='Contact'
Where C.Id=@contactId
group by U.Id";

            public static readonly string UserShortFromUserIdQuery = @"Select Id, UserName, IsDisabled, LastLogin, 
                    RegisterTime, LicenseStatus, Email, IsRemoved, (Select Role From UserLicense Where Id=@userId) RoleId
                From [User]
                Where Id=@userId AND IsDisabled = 0 AND IsRemoved = 0";
            /// <summary>
            /// Same as UserShortFromUserIdQuery without the IsDisabled and IsRemoved tests, so
            /// disabled and removed users load too; IsRemoved is in the result for the caller to
            /// check.
            /// </summary>
            public static readonly string UserShortFromUserIdIncludeDisabledQuery = @"Select Id, UserName, IsDisabled, LastLogin, 
                    RegisterTime, LicenseStatus, Email, IsRemoved, (Select Role From UserLicense Where Id=@userId) RoleId
                From [User]
                Where Id=@userId";
            public static readonly string GetCategorySharedUsers = @"
SELECT U.Id FROM [User] U, SharedEntity S  WHERE U.Id=S.UserId AND 
SET::CategoryId.IndexOf(@categoryId) > -1 AND EntityType = 'Category'
					And s.IsRemoved=0
";
        }

        /// <summary>
        /// SharedEntity lookups and the soft delete of a share; the ...ShareToOtherUsers texts
        /// return share-shaped rows (Id, EntityId, UserId, SharedWith, CategoryId) built from
        /// several sources.
        /// </summary>
        public class SharedEntity
        {
            public static readonly string LoadByRealPrimaryKey = @"Select Top 1 * From SharedEntity WHERE EntityId = @EntityId
                And UserId=@UserId";

            public static readonly string LoadAllByEntity = @"
                SELECT  * FROM  SharedEntity WHERE               
                    EntityId = @EntityId AND EntityType = @EntityType AND IsRemoved=0
                ORDER BY CreateTime DESC
            ";

            public static readonly string LoadAllByEntityAndUserId = @"
                SELECT  * FROM   SharedEntity
                WHERE UserId = @UserId AND EntityId = @EntityId AND EntityType = @EntityType AND IsRemoved=0
                ORDER BY CreateTime DESC
            ";

            public static readonly string LoadByCategoryId = @"SELECT DISTINCT * FROM SharedEntity WHERE SET::CategoryId.IndexOf(@categoryId) > -1
                AND EntityType = 'Category' And EntityId=@categoryId And IsRemoved=0";

            public static readonly string LoadByCategoryIdAndUserId = @"
                SELECT  * FROM   SharedEntity
                WHERE SET::CategoryId.IndexOf(@CategoryId) > -1 AND EntityType = 'Category' AND UserId=@UserId AND
                    IsRemoved=0";

            public static readonly string LoadByUserId = @"
                SELECT  * FROM  SharedEntity
                WHERE UserId = @UserId AND IsRemoved=0
                ORDER BY CreateTime DESC
            ";

            public static readonly string LoadAllCategoriesShareToOtherUsers = @"SELECT Distinct * INTO #Category
                FROM Category 
                WHERE UserId=@userId AND IsRemoved=0

SELECT Id, Id EntityId, UserId, UserId SharedWith, Id CategoryId FROM  #Category 
UNION 
SELECT Distinct C.Id, C.Id EntityId, C.UserId, C.UserId SharedWith, C.Id CategoryId FROM Category C 
WHERE C.Id 
IN (SELECT EntityId FROM SharedEntity WHERE UserId=@userId AND EntityType='Category' AND IsRemoved=0) 
AND C.Id NOT IN ( SELECT Id FROM #Category )
And C.IsRemoved=0
UNION
SELECT Distinct Cat.Id, Cat.Id EntityId, Cat.UserId, Cat.UserId SharedWith, Cat.Id CategoryId FROM EntityRelation 
LEFT JOIN Category CAT
ON EntityRelation.LeftId=CAT.Id
where EntityRelation.LeftId IN (SELECT Id FROM #Category) 
UNION
SELECT Id, Id EntityId, UserId, UserId SharedWith, Id CategoryId FROM Category WHERE UserId = @userId AND IsRemoved =0 AND
(Name = 'Contacts' OR NAME='Companies')
UNION
SELECT Id, Id EntityId, UserId, UserId SharedWith, Id CategoryId FROM Category WHERE Id IN ( SELECT EntityId FROM SharedEntity WHERE UserId = @userId AND IsRemoved = 0 AND EntityType = 'Category'
AND SET::CategoryId.IndexOf(CONVERT(NVARCHAR(100),Id)) > -1)
DROP TABLE #Category";

            public static readonly string LoadAllContactsShareToOtherUsers = @"SELECT Distinct NEWID() Id, EntityId, UserId, SharedWith,  SET::CategoryId CategoryId INTO #Shared
                FROM SharedEntity 
                WHERE UserId=@userId AND EntityType='Category' And IsRemoved=0

                SELECT a.Id, a.EntityId, a.UserId, a.SharedWith, a.SET::CategoryId 
                From #Shared A 
                Join 
                (
                    Select CategoryId From #Shared Intersect
                    Select Id from Category Where UserId = @userId And IsRemoved = 0 And Name IN ('Contacts','Companies')
                ) B 
                ON a.SET::CategoryId = B.CategoryId
                UNION
                Select Distinct NEWID() Id , EntityId, UserId, SharedWith,  CategoryId SET::CategoryId 
                From SharedEntity
                Where 
                (EntityId = @userId AND IsRemoved=0) 
                UNION
                SELECT Distinct NEWID() Id , CO.Id EntityId ,CO.OwnerId UserId, CO.OwnerId SharedWith, C.Id SET::CategoryId
                FROM [Contact] CO 
                LEFT JOIN [EntityRelation] ER ON (ER.LeftId = CO.ID OR ER.RightId = CO.ID) AND ER.IsRemoved = 0
                LEFT JOIN Category C ON C.UserId = @userId AND C.Name = 'Contacts' AND C.IsRemoved = 0
                Where CO.Id IN 
                (
                    Select Co.Id From Contact CO, EntityRelation ER where Co.Id=Er.RightId 
                    And Er.IsRemoved=0 And Co.IsRemoved=0 And Er.LeftType='Contact' 
                    And Er.RightType='Company' And Er.Type='Business' 
                        And CO.OwnerId=@userId
                      UNION
                      Select Rco.Id From Contact CO, EntityRelation ER, Contact Rco 
                      where Co.Id=Er.RightId And Rco.Id=Er.LeftId 
                                        And Er.IsRemoved=0 And Co.IsRemoved=0 And Er.LeftType='Contact' 
                                        And Er.RightType='Contact' And Er.Type='Link'
                      And Er.IsRemoved=0 And Co.IsRemoved=0 And Er.LeftType='Contact' 
                        And Er.RightType='Contact' And Er.Type='Link' 
                        And  CO.OwnerId=@userId
                    UNION
                      Select Rco.Id From Contact CO, EntityRelation ER, Contact Rco 
                      where Co.Id=Er.RightId And Rco.Id=Er.LeftId 
                                        And Er.IsRemoved=0 And Co.IsRemoved=0 And Er.LeftType='Contact' 
                                        And Er.RightType='Contact' And Er.Type='Link'
                      And Er.IsRemoved=0 And Co.IsRemoved=0 And Er.LeftType='Contact' 
                        And Er.RightType='Contact' And Er.Type='Link' 
                        And  Co.Id IN
                        (
                            Select Co.Id From Contact CO, EntityRelation ER where Co.Id=Er.RightId 
                            And Er.IsRemoved=0 And Co.IsRemoved=0 And Er.LeftType='Contact' 
                            And Er.RightType='Company' And Er.Type='Business' 
                            And CO.OwnerId=@userId
                        )
                    UNION
                      Select Co.Id From Contact CO, EntityRelation ER, Contact Rco 
                      where Co.Id=Er.RightId And Rco.Id=Er.LeftId 
                                        And Er.IsRemoved=0 And Co.IsRemoved=0 And Er.LeftType='Contact' 
                                        And Er.RightType='Contact' And Er.Type='Link'
                      And Er.IsRemoved=0 And Co.IsRemoved=0 And Er.LeftType='Contact' 
                        And Er.RightType='Contact' And Er.Type='Link' 
                        And Co.Id IN 
                        (
                            Select Co.Id From Contact CO
                            Left Join EntityRelation ER
                            On Co.Id=Er.RightId
                            Where Er.IsRemoved=0 And Co.IsRemoved=0 And Er.Type='Business' And Er.LeftType='Contact'
                            And Er.RightType='Company' And Co.OwnerId=@userId
                        )
                    UNION                        
                    Select Distinct Co.Id From Contact CO
                                            Left Join EntityRelation ER
                                            ON CO.Id=ER.RightId
                    Left Join Company C
                                            On C.Id=ER.LeftId Where Er.IsRemoved=0 And Er.Type='Business' And Er.LeftType='Contact'
                                            And Er.RightType='Company' And Co.IsRemoved=0 And C.IsRemoved=0
                    And ER.RightId=CO.Id
                    And C.Id In(Select LeftId From EntityRelation Where IsRemoved=0 And Type='Business' And LeftType='Company' And RightType='Contact'
                                                    And RightId In(SELECT Rightid
                    FROM EntityRelation
                    Where Type='Business' And LeftType='Contact' And RightType='Company' 
                    AND IsRemoved=0 And LeftId=@userId)
                    )
                    UNION
                    Select Co.Id From Contact CO
                    Left Join EntityRelation ER
                    ON CO.Id=ER.RightId
                    Where Er.IsRemoved=0 And Er.IsRemoved=0 And Er.Type='Link' And Er.LeftType='Contact' And Er.Righttype='Contact'
                    AND ER.LeftId=@userId
                    UNION
                    SELECT PR.RightId FROM PropertyRelation PR
                    INNER JOIN Contact Co
                    ON PR.LeftId = Co.Id
                    INNER JOIN SharedEntity S 
                    ON S.EntityId=PR.LeftId And S.UserId=@userId           
                    WHERE  PR.IsRemoved = 0 AND PR.LeftType = 'Contact'               
                    AND PR.RightType='EmailAddress' AND S.IsRemoved=0
                )
DROP TABLE #Shared";

            public static readonly string LoadAllCompaniesShareToOtherUsers = @"SELECT Distinct NEWID() Id, EntityId, UserId, SharedWith,  SET::CategoryId CategoryId INTO #Shared
                    FROM SharedEntity 
                    WHERE UserId=@userId AND EntityType='Category' And IsRemoved=0

                    SELECT a.Id, a.EntityId, a.UserId, a.SharedWith, a.SET::CategoryId 
                    From #Shared A
                    Join 
                    (
                    Select CategoryId From #Shared Intersect
                    Select Id from Category Where UserId = @userId And IsRemoved = 0 And Name IN ('Contacts','Companies')
                    ) B ON a.SET::CategoryId = B.CategoryId
                    UNION
                    Select Distinct NEWID() Id , EntityId, UserId, SharedWith,  CategoryId SET::CategoryId 
                    From SharedEntity
                    Where 
                    (EntityId = @userId AND IsRemoved=0) 
                    UNION
                    SELECT Distinct NEWID() Id, CO.Id, CO.OwnerId, CO.OwnerId, C.Id SET::CategoryId
                    FROM [Company] CO
                    LEFT JOIN EntityRelation ER ON (ER.LeftId = CO.Id OR ER.RightId = CO.Id) AND ER.IsRemoved = 0
                    LEFT JOIN Category C ON C.UserId = @userId AND C.Name = 'Companies' AND C.IsRemoved = 0
                    Where CO.Id In (Select LeftId From EntityRelation Where IsRemoved=0 And Type='Business' 
                    And LeftType='Company' And RightType='Contact'
                    And RightId In(SELECT Rightid
                    FROM EntityRelation
                    Where Type='Business' And LeftType='Contact' And RightType='Company' 
                    AND IsRemoved=0 And LeftId=@userId)
                    )
                    UNION
                    Select Distinct NEWID() Id, CO.Id, CO.OwnerId, CO.OwnerId, C.Id SET::CategoryId
                                        FROM [Company] CO 
                                        LEFT JOIN [EntityRelation] ER ON (ER.LeftId = CO.ID OR ER.RightId = CO.ID) AND ER.IsRemoved = 0
                    LEFT JOIN Category C ON C.UserId = @userId AND C.Name = 'Companies' AND C.IsRemoved = 0
                    Where CO.OwnerId=@userId
                    UNION
                    SELECT Distinct NEWID() Id, PR.RightId, S.UserId, S.SharedWith, S.CategoryId FROM PropertyRelation PR
                    INNER JOIN Company Co
                    ON PR.LeftId = Co.Id
                    INNER JOIN SharedEntity S 
                    ON S.EntityId=PR.LeftId And S.UserId=@userId           
                    WHERE  PR.IsRemoved = 0 AND PR.LeftType = 'Company'               
                    AND PR.RightType='EmailAddress' AND S.IsRemoved=0
            DROP TABLE #Shared";

            public static string LoadAllProjectsShareToOtherUsers = @"SELECT Distinct NEWID() Id , EntityId, UserId, SharedWith,  CategoryId SET::CategoryId 
                    INTO #Shared FROM [SharedEntity]
                    WHERE UserId=@userId AND EntityType='Category' And IsRemoved=0 And EntityId IN 
                    (
                        Select Id From Category Where IsRemoved=0 And Name = 'Projects'
                    )

                    SELECT Distinct NEWID() Id , EntityId, S.UserId, SharedWith, SET::CategoryId
                    FROM [SharedEntity] S
                    LEFT JOIN Category C ON SET::CategoryId.IndexOf(CONVERT(NVARCHAR(100),C.Id)) > -1
                    WHERE S.UserId=@userId AND S.EntityType='Project' And S.IsRemoved=0 AND C.Name IN ('All Projects')
                    UNION
                    SELECT Distinct NEWID() Id , EntityId, UserId, SharedWith, a.SET::CategoryId 
                    From #Shared a
                    Join 
                    (
                    Select CategoryId From #Shared Intersect
                    Select Id from Category Where UserId = @userId And IsRemoved = 0 And Name IN ('Projects','All Projects')
                    ) b                ON a.SET::CategoryId = b.CategoryId
                    UNION
                    Select Distinct NEWID() Id , EntityId, UserId, SharedWith, SET::CategoryId
                    From SharedEntity
                    Where 
                    (EntityId = @userId AND IsRemoved=0) 
                    UNION
                    SELECT Distinct NEWID() Id, J.Id, J.OwnerId UserId, J.OwnerId SharedWith, C.Id SET::CategoryId
                    FROM [Project] J
                    LEFT JOIN [EntityRelation] ER ON (ER.LeftId = J.ID OR ER.RightId = J.ID) AND ER.IsRemoved = 0
                    LEFT JOIN Category C ON C.UserId = @userId AND C.Name = 'Projects' AND C.IsRemoved = 0
                    Where J.Id IN 
                    (
                        Select LeftId From EntityRelation Where IsRemoved=0 And Type='Member' 
                        And Righttype='Contact' And RightId In
                        (Select Co.Id From Contact CO, EntityRelation ER where Co.Id=Er.RightId 
                        And Er.IsRemoved=0 And Co.IsRemoved=0 And Er.LeftType='Contact' 
                        And Er.RightType='Company' And Er.Type='Business' 
                        And CO.OwnerId=@userId)
                        Union
                        Select LeftId From EntityRelation Where IsRemoved=0 And Type='Member' 
                        And Righttype='Contact' And RightId In
                        (
                            Select Rco.Id From Contact CO, EntityRelation ER, Contact Rco 
                            where Co.Id=ER.RightId And Rco.Id=ER.LeftId 
                            And ER.IsRemoved=0 And Co.IsRemoved=0 And ER.LeftType='Contact' 
                            And ER.RightType='Contact' And ER.Type='Link' 
                            And  CO.OwnerId=@userId
                        )
                        UNION
                        Select LeftId From EntityRelation Where IsRemoved=0 And Type='Member' 
                        And Righttype='Contact' And RightId In
                        (
                            Select Rco.Id From Contact CO, EntityRelation ER, Contact Rco 
                            where Co.Id=ER.RightId And Rco.Id=ER.LeftId 
                            And ER.IsRemoved=0 And Co.IsRemoved=0 And ER.LeftType='Contact' 
                            And ER.RightType='Contact' And ER.Type='Link' 
                            And Co.Id IN 
                            (
                                Select Co.Id From Contact CO, EntityRelation ER where Co.Id=Er.RightId And Er.IsRemoved=0 
                                And Co.IsRemoved=0 And Er.LeftType='Contact' And Er.RightType='Company' 
                                And Er.Type='Business' And CO.OwnerId=@userId
                            )
                        )
                        UNION
                        Select LeftId From EntityRelation Where IsRemoved=0 And Type='Member' 
                        And Righttype='Contact' And RightId In
                        (Select Co.Id From Contact CO
                        Left Join EntityRelation ER
                        ON Co.Id=ER.RightId
                        Where Er.IsRemoved=0 And Co.IsRemoved=0 And Er.Type='Business' And Er.LeftType='Contact'
                        And Er.RightType='Company' And Co.OwnerId=@userId)
                        Union
                        Select Distinct Co.Id From Contact CO
                        Left Join EntityRelation ER
                        ON CO.Id=ER.RightId
                        Left Join Company C
                        On C.Id=ER.LeftId Where Er.IsRemoved=0 And Er.Type='Business' And Er.LeftType='Contact'
                        And Er.RightType='Company' And Co.IsRemoved=0 And C.IsRemoved=0
                        And ER.RightId=CO.Id
                        And C.Id In
                        (Select LeftId From EntityRelation Where IsRemoved=0 And Type='Business' And LeftType='Company' And RightType='Contact'
                        And RightId In(SELECT Rightid
                        FROM EntityRelation
                        Where Type='Business' And LeftType='Contact' And RightType='Company' 
                        AND IsRemoved=0 And LeftId=@userId))
                        Union
                        Select Co.Id From Contact CO
                        Left Join EntityRelation ER
                        ON CO.Id=ER.RightId
                        Where Er.IsRemoved=0 And Er.IsRemoved=0 And Er.Type='Link' And Er.LeftType='Contact' And Er.Righttype='Contact'
                        AND ER.LeftId=@userId
                    )
                    UNION
                        Select Distinct NEWID() Id, J.Id, J.OwnerId, J.OwnerId, C.Id SET::CategoryId
                        FROM [Project] J
                        LEFT JOIN [EntityRelation] ER ON (ER.LeftId = J.ID OR ER.RightId = J.ID) AND ER.IsRemoved = 0
                        LEFT JOIN Category C ON C.UserId = @userId AND C.Name = 'Projects' AND C.IsRemoved = 0
                        Where j.OwnerId=@userId
                    UNION
                        SELECT Distinct NEWID() Id, PR.RightId, S.UserId, S.SharedWith, S.CategoryId FROM PropertyRelation PR
                        INNER JOIN Project J
                        ON PR.LeftId = J.Id
                        INNER JOIN SharedEntity S 
                        ON S.EntityId=PR.LeftId And S.UserId=@userId           
                        WHERE  PR.IsRemoved = 0 AND PR.LeftType = 'Project'               
                        AND PR.RightType='EmailAddress' AND S.IsRemoved=0
                    DROP TABLE #Shared
                    ";

            public static string RemoveSharedEntity = @"UPDATE SharedEntity SET IsRemoved = 1, Timestamp = '1/1/2014' WHERE EntityId = @EntityId And EntityType = @EntityType And SET::CategoryId.IndexOf(@CategoryId) > -1";
        }
    }
}
