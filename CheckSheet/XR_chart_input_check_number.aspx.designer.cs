namespace CheckSheet {
    
    
    public partial class XR_chart_input_check_number {
        
        /// <summary>
        /// lblPageName 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblPageName;
        
        /// <summary>
        /// lbl_checkitem 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lbl_checkitem;
        
        /// <summary>
        /// txt_checkitem 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label txt_checkitem;
        
        /// <summary>
        /// lbl_procedure 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lbl_procedure;
        
        /// <summary>
        /// txt_procedure 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label txt_procedure;
        
        /// <summary>
        /// lbl_criteria 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lbl_criteria;
        
        /// <summary>
        /// txt_criteria 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label txt_criteria;
        
        /// <summary>
        /// lbl_method 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lbl_method;
        
        /// <summary>
        /// txt_method 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label txt_method;
        
        /// <summary>
        /// lbl_nvalue 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lbl_nvalue;
        
        /// <summary>
        /// txt_nvalue 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txt_nvalue;
        
        /// <summary>
        /// txt_nname 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txt_nname;
        
        /// <summary>
        /// btnfil_nvalue 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnfil_nvalue;
        
        /// <summary>
        /// lbl_notice 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lbl_notice;
        
        /// <summary>
        /// txt_notice 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txt_notice;
        
        /// <summary>
        /// lbl_img 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lbl_img;
        
        /// <summary>
        /// btnfil_takephoto 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnfil_takephoto;
        
        /// <summary>
        /// btnshowchart 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnshowchart;
        
        /// <summary>
        /// btnrequestapprove 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnrequestapprove;
    }
}
