namespace PortalBelrevex
{
    public partial class ManutencaoEndereco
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
        protected global::System.Web.UI.WebControls.TextBox txtMatricula;
        protected global::System.Web.UI.WebControls.TextBox txtLogradouro;
        protected global::System.Web.UI.WebControls.TextBox txtNumero;
        protected global::System.Web.UI.WebControls.TextBox txtCompl;
        protected global::System.Web.UI.WebControls.TextBox txtBairro;
        protected global::System.Web.UI.WebControls.DropDownList cmbUF;
        protected global::System.Web.UI.WebControls.DropDownList cmbCidade;
        protected global::System.Web.UI.WebControls.TextBox txtCEP;
        protected global::System.Web.UI.WebControls.TextBox txtRef;
        protected global::System.Web.UI.WebControls.Label lblMensagem;
        protected global::System.Web.UI.WebControls.Button botao;
    }
}
