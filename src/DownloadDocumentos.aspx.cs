/*
 * Shows a download page to a signed-in member and sets which menu links are usable from session
 * flags. Without a member in session it sends the browser to Default.aspx. The links are set again
 * on every request, postbacks included, and voltar_Click returns to Principal.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace PortalBelrevex
{
    public class DownloadDocumentos : System.Web.UI.Page
    {
		protected System.Web.UI.WebControls.HyperLink principal;
		protected System.Web.UI.WebControls.HyperLink extrato;
		protected System.Web.UI.WebControls.HyperLink segundaVia;
		protected System.Web.UI.WebControls.HyperLink extEmp;
		protected System.Web.UI.WebControls.HyperLink demonstrativo;
		protected System.Web.UI.WebControls.HyperLink simulacao;
		protected System.Web.UI.WebControls.HyperLink demonstPag;
		protected System.Web.UI.WebControls.HyperLink download;
		protected System.Web.UI.WebControls.HyperLink sair;


		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				if(Session["Associado"] == null)
				{
					// Response.Redirect with one argument ends the response by throwing, so the
					// cast of Session["Associado"] below never runs with a null member; the catch
					// rethrows it.
					Response.Redirect("Default.aspx");
				}

				this.extrato.Enabled = false;
				this.segundaVia.Enabled = false;
				this.extEmp.Enabled = false;
				this.demonstrativo.Enabled = false;
				this.simulacao.Enabled = false;

				if (System.Convert.ToBoolean(Session["HabilitadoSaturno"]))
				{
					extrato.Enabled = true;
					segundaVia.Enabled = true;
					demonstrativo.Enabled = true;
				}

				if (System.Convert.ToBoolean(Session["HabilitadoTethys"]))
				{
					extEmp.Enabled = true;
					simulacao.Enabled = true;
				}

				// This check runs last, so the member's SimularEmprestimo flag alone decides
				// simulacao, overriding HabilitadoTethys.
				if (((Entidades.Associado) Session["Associado"]).SimularEmprestimo)
					simulacao.Enabled = true;
				else
					simulacao.Enabled = false;
			}
			catch(Exception)
			{
				throw;
			}
		}

		protected void botao_Click(object sender, System.EventArgs e)
		{
		}

		protected void voltar_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Principal.aspx");
		}

    }
}
