namespace PortalBelrevex
{
    public partial class MinhaArea
    {
        protected global::System.Web.UI.WebControls.HyperLink principal;
        protected global::System.Web.UI.WebControls.HyperLink extrato;
        protected global::System.Web.UI.WebControls.HyperLink segundaVia;
        protected global::System.Web.UI.WebControls.HyperLink extEmp;
        protected global::System.Web.UI.WebControls.HyperLink demonstrativo;
        protected global::System.Web.UI.WebControls.HyperLink simulacao;
        protected global::System.Web.UI.WebControls.HyperLink demonstPag;
        protected global::System.Web.UI.WebControls.HyperLink download;
        protected global::System.Web.UI.WebControls.HyperLink sair;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl AdicionaUregi;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divUregi;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl AdicionaEndereco;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divEndereco;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl AdicionaTelefone;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTelefone;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl AdicionaEmail;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divEmail;
    }
}
