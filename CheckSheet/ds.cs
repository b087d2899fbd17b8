using System.Data;
using System.Data.Common;

namespace CheckSheet
{
    // Typed DataSet of the report adapter: table "dsRpt" with the columns the adapter's table mapping names.
    public class ds : DataSet
    {
        public ds()
        {
            DataSetName = "ds";
            Tables.Add(new dsRptDataTable());
        }

        public class dsRptDataTable : DataTable
        {
            public dsRptDataTable() : base("dsRpt")
            {
                foreach (DataColumnMapping column in new dsTableAdapters.dsRptTableAdapter().Adapter.TableMappings["Table"].ColumnMappings)
                    Columns.Add(column.DataSetColumn);
            }
        }
    }
}
