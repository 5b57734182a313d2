using System;
using System.Data;
using System.Data.SqlServerCe;
namespace Dalvevio.DatabaseOperations_SqlCe4_0
{
    public class DataSetToSqlCE
    { 
        /// <summary>
        /// Pushes inserted, changed and deleted rows of one table in the data set back to the
        /// database file inside a single transaction. If any row fails, the whole batch is rolled
        /// back and the exception is passed on to the caller.
        /// </summary>
        public static void UpdateDatabase(string DatabasePath, DataSet DataSetToUpdate, string TableName, string Password)
        {
            // Locks on the DataTable object itself so that other code locking the same table
            // cannot edit rows while the adapter walks them. This only helps if that other code
            // locks on the same table.
            lock (DataSetToUpdate.Tables[TableName])
            {
                using (SqlCeConnection connection = new SqlCeConnection(SQLCETasks.CreateConnectionString(DatabasePath, Password)))
                {
                    //make sure that the connection is open
                    connection.Open();
                    
                    // The command builder reads the table's key from this SELECT. So the table
                    // needs a primary key, or the update and delete commands cannot be generated.
                    using (SqlCeDataAdapter Adapter = new SqlCeDataAdapter("SELECT * FROM " + QuoteIdentifier(TableName), connection))
                    {
                        //build the commands
                        //build the insert, update and delete commands automatically - This is much better. Allows changing of the table structure easier.
                        SqlCeCommandBuilder CB = new SqlCeCommandBuilder(Adapter);
                        // The commands are fetched here, before the transaction exists, so that
                        // the transaction can be set on them next. If they were left to be built
                        // lazily during Update, they would run outside it.
                        Adapter.InsertCommand = CB.GetInsertCommand();
                        Adapter.UpdateCommand = CB.GetUpdateCommand();
                        Adapter.DeleteCommand = CB.GetDeleteCommand();
                        // RepeatableRead keeps rows that were read under shared locks until
                        // commit, so another connection cannot change them halfway through the
                        // batch.
                        using (SqlCeTransaction transaction = connection.BeginTransaction(IsolationLevel.RepeatableRead))
                        {
                            try
                            {
                                //assign the transaction to all comms in the adapter - this is for the commands generated 
                                //by the command builder and the one that was instantiated when the adapter was created
                                Adapter.SelectCommand.Transaction = transaction;
                                // Every command that runs on a connection with an open transaction
                                // must be enlisted in it. Leaving one out makes Update fail as
                                // soon as that kind of row change is reached.
                                Adapter.InsertCommand.Transaction = transaction;
                                Adapter.UpdateCommand.Transaction = transaction;
                                Adapter.DeleteCommand.Transaction = transaction;

                                // Open the command and execute
                                Adapter.Update(DataSetToUpdate, TableName);


                                //further reading on database concurrency: http://technet.microsoft.com/en-us/library/aa213057(SQL.80).aspx
                                transaction.Commit();
                            }
                            catch
                            {
                                // Rolling back leaves the file exactly as it was. The DataRows
                                // that had already been applied may already have their row states
                                // accepted, though, so the in-memory table can differ from the
                                // file after a failure.
                                transaction.Rollback();
                                throw;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the data type of the column assuming that the table exists in the SqlCe database.
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ColumnName"></param>
        /// <param name="Password"></param>
        /// <param name="Path"></param>
        /// <returns></returns>
        public static string GetColumnType(string TableName, string ColumnName, string Path, string Password)
        {
            // Reads the column's schema row only and never fetches any data. The type comes back
            // as a .NET type name, for example "System.Int32", not as a SQL type name.
            DataTable Columns;
            using (SqlCeConnection Connection = new SqlCeConnection(SQLCETasks.CreateConnectionString(Path,Password)))
            {
                Connection.Open();
                // This command is never disposed here. It is released with the connection at the
                // end of the using block.
                SqlCeCommand command = new SqlCeCommand("SELECT " + QuoteIdentifier(ColumnName) + " FROM " + QuoteIdentifier(TableName), Connection); 
                // KeyInfo adds key and base-table columns to the schema. The requested column is
                // still the first schema row, and that is the row read below.
                SqlCeDataReader Reader = command.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo);
                Columns = Reader.GetSchemaTable(); 
            }
            // The schema table has been filled by this point, so it can still be read after the
            // connection closes. If the table or column does not exist, the query has already
            // thrown.
            return Columns.Rows[0]["DataType"].ToString();
        }

        private static string QuoteIdentifier(string name)
        {
            // Wraps the name in square brackets and doubles any closing bracket inside it, so a
            // name like a]b becomes [a]]b]. It cannot close the identifier early or break the
            // statement.
            return "[" + name.Replace("]", "]]") + "]";
        }
        /// <summary>
        /// Adds a column to a dataset and to a database to store a rowid field.
        /// </summary>
        /// <param name="DataSetToAddTo"></param>
        /// <param name="TableName"></param>
        public static void AddIDColumn(DataSet DataSetToAddTo, string TableName, string ColumnName)
        {
            //add an rowID to the table as a column - this will be the primary key
            DataSetToAddTo.Tables[TableName].Columns.Add(ColumnName, typeof(int));

            //set the values - this means that just loading a 3GEnDMP file in the solutions will automatically create
            //the rowIDs incrementally.
            for (int i = 0; i < DataSetToAddTo.Tables[TableName].Rows.Count; i++)
            {
                // The keys run from zero in the current row order. Three rows get 0, 1 and 2.
                DataSetToAddTo.Tables[TableName].Rows[i][ColumnName] = i;
            }

            //Create a primary key based op this new column
            DataColumn[] KeyColumns = new DataColumn[1];
            // This is set before AutoIncrement is turned on, so the values written by hand above
            // stay exactly as assigned.
            KeyColumns[0] = DataSetToAddTo.Tables[TableName].Columns[ColumnName];

            //set the new column to as autoincrementing in the dataset - if it is loaded from a sqlce database in future the autoincrement will be kept up from the datatype, 
            //so it doesn't really matter if it is done here.
            DataSetToAddTo.Tables[TableName].Columns[ColumnName].AutoIncrement = true;
            //set the autoincrement step to 1
            if (DataSetToAddTo.Tables[TableName].Rows.Count > 0)
            {
                //the AutoincrementStep has to be started off with a value higher that the number of rows because if we are adding rows to the 
                //dataset that are designed to go into a sqlce database and this isn't done then there is the potential for primary key constraint
                //violations if the autoincrement seed that we are using isn't the same as the one that the database is using.
                DataSetToAddTo.Tables[TableName].Columns[ColumnName].AutoIncrementSeed = Convert.ToInt64(DataSetToAddTo.Tables[TableName].Rows[DataSetToAddTo.Tables[TableName].Rows.Count-1][ColumnName])+1;
            }
            else
            {
                // An empty table starts numbering at zero, which matches the start value the loop
                // above would have used.
                DataSetToAddTo.Tables[TableName].Columns[ColumnName].AutoIncrementSeed = 0;
            }
            DataSetToAddTo.Tables[TableName].Columns[ColumnName].AutoIncrementStep = 1;
            // Setting the primary key here checks every existing value for uniqueness. The loop
            // above guarantees they are unique.
            DataSetToAddTo.Tables[TableName].PrimaryKey = KeyColumns;
        }

        #region CurrentMethodsNeedingUse
        /// <summary>
        /// Checks to see if a column exists in a table if it does then it will replace all null values with the value that was passed in.
        /// If it doesn't then there will be a new column that is added to the table containing the value that was passed in.
        /// THIS METHOD INTERROGATES THE DATASET FOR ITS DATA; IT DOESN'T LOAD THE DATABASE - SO THE INFROMATION NEEDS TO BE LOADED PRIOR TO CALLING THIS.
        /// </summary>
        /// <param name="Table"></param>
        /// <param name="ColName"></param>
        /// <param name="Value"></param>
        public static void ColumnCreate(string Table, string ColName, string Value, int ValueLength, DataSet DataSetToAlter, string connectionString)
        {
            // The in-memory column is added without a type, so it is a string column here even
            // though the database column is nvarchar. Values set on it are stored as text.
            if (!DataSetToAlter.Tables[Table].Columns.Contains(ColName))
            {
                DataSetToAlter.Tables[Table].Columns.Add(ColName);
                // ValueLength becomes the nvarchar length in the file. A Value longer than that
                // can be filled into the data set but will fail later when it is saved.
                SQLCETasks.AddColumn(Table, ColName, Value.ToString(), ValueLength,connectionString);
                foreach (DataRow row in DataSetToAlter.Tables[Table].Rows)
                {
                    row[ColName] = Value;
                }
            }
            else
            {
                foreach (DataRow row in DataSetToAlter.Tables[Table].Rows)
                {
                    // A DBNull value and an empty string both turn into "", so both count as
                    // missing and get overwritten. Values that hold real content are left alone.
                    if (string.IsNullOrEmpty(row[ColName].ToString()))
                    {
                        row[ColName] = Value;
                    }
                }
            }
        }

        /// <summary>
        /// Checks to see if a column exists in a table if it does then it will replace all null values with the value that was passed in.
        /// If it doesn't then there will be a new column that is added to the table containing the value that was passed in.
        /// THIS METHOD INTERROGATES THE DATASET FOR ITS DATA; IT DOESN'T LOAD THE DATABASE - SO THE INFROMATION NEEDS TO BE LOADED PRIOR TO CALLING THIS.
        /// </summary>
        /// <param name="Table"></param>
        /// <param name="ColName"></param>
        /// <param name="Value"></param>
        public static void ColumnCreate(string Table, string ColName, bool Value, DataSet DatasetToAlter, string connectionString)
        {
            if (!DatasetToAlter.Tables[Table].Columns.Contains(ColName))
            {
                // The in-memory column holds strings, so true and false are stored as the text
                // "True" and "False", while the database column is bit.
                DatasetToAlter.Tables[Table].Columns.Add(ColName);
                SQLCETasks.AddColumn(Table, ColName, Value, connectionString);
                foreach (DataRow row in DatasetToAlter.Tables[Table].Rows)
                {
                    row[ColName] = Value;
                }
            }
            else
            {
                foreach (DataRow row in DatasetToAlter.Tables[Table].Rows)
                {
                    if (string.IsNullOrEmpty(row[ColName].ToString()))
                    {
                        row[ColName] = Value;
                    }
                }
            }
        }

        /// <summary>
        /// Checks to see if a column exists in a table if it does then it will replace all null values with the value that was passed in.
        /// If it doesn't then there will be a new column that is added to the table containing the value that was passed in.
        /// THIS METHOD INTERROGATES THE DATASET FOR ITS DATA; IT DOESN'T LOAD THE DATABASE - SO THE INFROMATION NEEDS TO BE LOADED PRIOR TO CALLING THIS.
        /// </summary>
        /// <param name="Table"></param>
        /// <param name="ColName"></param>
        /// <param name="Value"></param>
        public static void ColumnCreate(string Table, string ColName, string Value, DataSet DatasetToAlter, string connectionString)
        {
            if (!DatasetToAlter.Tables[Table].Columns.Contains(ColName))
            {
                DatasetToAlter.Tables[Table].Columns.Add(ColName);
                // The database column is given a fixed length of 250 characters. Use the overload
                // that takes a length when the values can be longer than that.
                SQLCETasks.AddColumn(Table, ColName, Value.ToString(),250, connectionString);
                foreach (DataRow row in DatasetToAlter.Tables[Table].Rows)
                {
                    row[ColName] = Value;
                }
            }
            else
            {
                foreach (DataRow row in DatasetToAlter.Tables[Table].Rows)
                {
                    if (string.IsNullOrEmpty(row[ColName].ToString()))
                    {
                        row[ColName] = Value;
                    }
                }
            }
        }
        /// <summary>
        /// Checks to see if a column exists in a table if it does then it will replace all null values with the value that was passed in.
        /// If it doesn't then there will be a new column that is added to the table containing the value that was passed in.
        /// THIS METHOD INTERROGATES THE DATASET FOR ITS DATA; IT DOESN'T LOAD THE DATABASE - SO THE INFROMATION NEEDS TO BE LOADED PRIOR TO CALLING THIS.
        /// </summary>
        /// <param name="Table"></param>
        /// <param name="ColName"></param>
        /// <param name="Value"></param>
        public static void ColumnCreate(string Table, string ColName, int Value, DataSet DatasetToAlter, string connectionString)
        {
            if (!DatasetToAlter.Tables[Table].Columns.Contains(ColName))
            {
                DatasetToAlter.Tables[Table].Columns.Add(ColName);
                // The database column is int, while the in-memory column added just above holds
                // the number as text.
                SQLCETasks.AddColumn(Table, ColName, Value,connectionString);
                foreach (DataRow row in DatasetToAlter.Tables[Table].Rows)
                {
                    row[ColName] = Value;
                }
            }
            else
            {
                foreach (DataRow row in DatasetToAlter.Tables[Table].Rows)
                {
                    if (string.IsNullOrEmpty(row[ColName].ToString()))
                    {
                        row[ColName] = Value;
                    }
                }
            }
        }
        /// <summary>
        /// Checks to see if a column exists in a table if it does then it will replace all null values with the value that was passed in.
        /// If it doesn't then there will be a new column that is added to the table containing the value that was passed in.
        /// THIS METHOD INTERROGATES THE DATASET FOR ITS DATA; IT DOESN'T LOAD THE DATABASE - SO THE INFROMATION NEEDS TO BE LOADED PRIOR TO CALLING THIS.
        /// </summary>
        /// <param name="Table"></param>
        /// <param name="ColName"></param>
        /// <param name="Value"></param>
        public static void ColumnCreate(string Table, string ColName, float Value, DataSet DatasetToAlter, string connectionString)
        {
            if (!DatasetToAlter.Tables[Table].Columns.Contains(ColName))
            {
                DatasetToAlter.Tables[Table].Columns.Add(ColName);
                // The database column is float, which is double precision in SQL Server Compact,
                // while the in-memory column stores the value as text.
                SQLCETasks.AddColumn(Table, ColName, Value, connectionString);
                foreach (DataRow row in DatasetToAlter.Tables[Table].Rows)
                {
                    row[ColName] = Value;
                }
            }
            else
            {
                foreach (DataRow row in DatasetToAlter.Tables[Table].Rows)
                {
                    if (string.IsNullOrEmpty(row[ColName].ToString()))
                    {
                        row[ColName] = Value;
                    }
                }
            }
        }
        #endregion
    }
}
