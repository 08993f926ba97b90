/*
 * Exercises the table, column and table-info services and the session layer against the server
 * process shared by the collection fixture. Its sample schema holds the tables tblSales_Customer
 * and tblSales_Order and the views vwSales_Customer and vwSales_Order. Tests reach the services
 * through ServiceFacade, or build them on a session they own so they can control transactions. The
 * fixture is used only to check what the server printed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using TierGenerator.BusinessLogic;
using TierGenerator.BusinessLogic.DataBase;
using TierGenerator.Common.Data;
using TierGenerator.Model.DataBase;
using Xunit;

namespace TierGenerator.Tests
{
    /// <summary>
    /// ServiceFacade -> BusinessLogic -> DalFactory -> MsSqlDal, as the window calls them, against the stand-in.
    /// </summary>
    [Collection("SQL Server stand-in")]
    public class DataAccessTests
    {
        private readonly SqlServerStandInFixture _standIn;

        /// <summary>
        /// xunit passes in the one fixture instance shared by every class in the collection, and
        /// runs those classes one after another.
        /// </summary>
        public DataAccessTests(SqlServerStandInFixture standIn)
        {
            _standIn = standIn;
        }

        [Fact]
        public void TablesViewsAndBothComeSortedByName()
        {
            IList<TableListItemModel> tables = ServiceFacade.TableListService.GetTableList();
            IList<TableListItemModel> views = ServiceFacade.TableListService.GetViewList();
            IList<TableListItemModel> both = ServiceFacade.TableListService.GetTableAndViewList();

            Assert.Equal(new[] { "tblSales_Customer", "tblSales_Order" }, tables.Select(t => t.Name));
            Assert.All(tables, t => Assert.True(t.IsTable && !t.IsView));
            Assert.Equal(new[] { "vwSales_Customer", "vwSales_Order" }, views.Select(t => t.Name));
            Assert.All(views, t => Assert.True(t.IsView && !t.IsTable));
            // The combined list sorts by name across both kinds, so the two tbl names come before
            // the two vw names; four distinct ids show that each object keeps its own id.
            Assert.Equal(new[] { "tblSales_Customer", "tblSales_Order", "vwSales_Customer", "vwSales_Order" }, both.Select(t => t.Name));
            Assert.Equal(4, both.Select(t => t.Id).Distinct().Count());
        }

        [Fact]
        public void ColumnsOfATableAndOfAViewAndNoneForAnUnknownName()
        {
            IList<ColumnListItemModel> table = ServiceFacade.ColumnListService.GetColumnList("tblSales_Customer");
            IList<ColumnListItemModel> view = ServiceFacade.ColumnListService.GetColumnList("vwSales_Order");
            IList<ColumnListItemModel> unknown = ServiceFacade.ColumnListService.GetColumnList("tblNothing");

            // Lengths are as the server reports them: fixed types give their storage size in
            // bytes, such as 4 for int and 16 for uniqueidentifier, and -1 marks the max length of
            // varbinary(max).
            Assert.Equal(new[] {
                "CustomerId int False 4", "Name nvarchar False 100", "Email nvarchar True 200",
                "Photo varbinary True -1", "CreatedOn datetime False 8", "IsActive bit False 1" }, table.Select(Describe));
            Assert.Equal(new[] { "OrderId uniqueidentifier False 16", "Code nchar False 20", "OrderTotal decimal True 9" }, view.Select(Describe));
            Assert.Empty(unknown);
        }

        [Fact]
        public void TableInfoById()
        {
            // The id is taken from the list rather than written into the test, since the server
            // assigns it.
            TableListItemModel order = ServiceFacade.TableListService.GetTableAndViewList().Single(t => t.Name == "vwSales_Order");

            TableInfoModel info = ServiceFacade.TableInfoService.GetTableViewInfoById(order.Id);

            Assert.Equal("vwSales_Order", info.Name);
            Assert.Equal(order.Id, info.Id);
            Assert.True(info.IsView);
            Assert.False(info.IsTable);
            // No object has id -1, so the reader yields no row and the service returns null.
            Assert.Null(ServiceFacade.TableInfoService.GetTableViewInfoById(-1));
        }

        [Fact]
        public void TransactionCommittedAndOneDisposedWithoutCommitRolledBack()
        {
            using (Session session = SessionManager.Session)
            {
                using (Transaction transaction = session.BeginTransaction())
                {
                    // A service built on this session runs its query inside the open transaction.
                    Assert.Equal(2, new TableListService(session).GetTableList().Count);
                    transaction.Commit();
                }
                Assert.True(_standIn.Printed("COMMIT TRANSACTION", 1));

                // This transaction is disposed without Commit, which the server logs as a
                // rollback.
                using (Transaction transaction = session.BeginTransaction())
                {
                    Assert.Equal(2, new TableListService(session).GetViewList().Count);
                }
                Assert.True(_standIn.Printed("ROLLBACK TRANSACTION", 1));
                Assert.True(_standIn.Printed("BEGIN TRANSACTION", 2));

                // The session still works after both transactions have ended.
                Assert.Equal(6, new ColumnListService(session).GetColumnList("tblSales_Customer").Count);

                // the services leave the caller's session to the caller: it is not back in the pool
                Session pooled = SessionManager.Session;
                Assert.NotSame(session, pooled);
                pooled.Dispose();
            }
        }

        [Fact]
        public void ThreadsTakingSessionsAtOnceEachGetOne()
        {
            // one session in the pool (and the DAL assembly loaded) before the threads race for it
            SessionManager.Session.Dispose();
            // Eight threads each take and return a session 20000 times, so the pool is used by
            // many threads at once; any exception is recorded.
            Thread[] threads = new Thread[8];
            Exception failure = null;
            for (int i = 0; i < threads.Length; i++)
            {
                threads[i] = new Thread(() =>
                {
                    try
                    {
                        for (int n = 0; n < 20000; n++)
                        {
                            SessionManager.Session.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the last exception is kept; any one of them makes the assertion
                        // fail.
                        failure = ex;
                    }
                });
                threads[i].Start();
            }
            foreach (Thread thread in threads)
            {
                thread.Join();
            }
            Assert.Null(failure);
        }

        [Fact]
        public void SessionPagesAQueryAndClosesItsConnectionOnDispose()
        {
            MsSqlDal.Session session = new MsSqlDal.Session();
            ListQuery query = new ListQuery();
            query.Query = "SELECT name FROM sysobjects";
            query.CurrentPage = 2;
            query.RowsPerPage = 10;

            // The first statement counts the whole result by wrapping the query as a derived
            // table; the second reads TOP CurrentPage × RowsPerPage rows, here 2 × 10 = 20.
            Assert.Equal("SELECT COUNT(*) FROM (SELECT name FROM sysobjects) AS ListQuery;SELECT TOP 20 name FROM sysobjects;",
                session.GetListCommandText(query));

            session.ExecuteReader(CommandType.Text, query.Query).Close();
            session.Dispose();
            // After Dispose the connection is closed, so executing again throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => session.ExecuteReader(CommandType.Text, query.Query));
        }

        /// <summary>
        /// Joins name, type, nullability and length with spaces; the bool prints as True or False.
        /// </summary>
        private static string Describe(ColumnListItemModel column)
        {
            return column.Name + " " + column.Type + " " + column.IsNullable + " " + column.Length;
        }
    }
}
