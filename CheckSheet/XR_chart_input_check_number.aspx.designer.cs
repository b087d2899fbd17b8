namespace CheckSheet {
    
    
    public partial class XR_chart_input_check_number {
        
        /// <summary>
        /// Control lblPageName 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblPageName;
        
        /// <summary>
        /// Control lbl_checkitem 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lbl_checkitem;
        
        /// <summary>
        /// Control txt_checkitem 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label txt_checkitem;
        
        /// <summary>
        /// Control lbl_procedure 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lbl_procedure;
        
        /// <summary>
        /// Control txt_procedure 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label txt_procedure;
        
        /// <summary>
        /// Control lbl_criteria 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lbl_criteria;
        
        /// <summary>
        /// Control txt_criteria 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label txt_criteria;
        
        /// <summary>
        /// Control lbl_method 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lbl_method;
        
        /// <summary>
        /// Control txt_method 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label txt_method;
        
        /// <summary>
        /// Control lbl_nvalue 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lbl_nvalue;
        
        /// <summary>
        /// Control txt_nvalue 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txt_nvalue;
        
        /// <summary>
        /// Control txt_nname 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txt_nname;
        
        /// <summary>
        /// Control btnfil_nvalue 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnfil_nvalue;
        
        /// <summary>
        /// Control lbl_notice 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lbl_notice;
        
        /// <summary>
        /// Control txt_notice 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txt_notice;
        
        /// <summary>
        /// Control lbl_img 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lbl_img;
        
        /// <summary>
        /// Control btnfil_takephoto 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnfil_takephoto;
        
        /// <summary>
        /// Control btnshowchart 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnshowchart;
        
        /// <summary>
        /// Control btnrequestapprove 的施验。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 修改此字段的声明
        /// 请将一个本地声明 从 Designer 文件移动到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnrequestapprove;
    }
}
