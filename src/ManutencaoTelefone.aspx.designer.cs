namespace PortalBelrevex
{
	public partial class ManutencaoTelefone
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

		protected global::System.Web.UI.WebControls.DropDownList cmbTipo;

		protected global::System.Web.UI.WebControls.TextBox txtDDD;

		protected global::System.Web.UI.WebControls.TextBox txtNumero;

		protected global::System.Web.UI.WebControls.Label lblMensagem;

		protected global::System.Web.UI.WebControls.Button botao;
	}
}
