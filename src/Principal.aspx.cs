/*
 * Serves the member's main menu. It greets the member by name and enables each menu link from the
 * HabilitadoSaturno and HabilitadoTethys session flags and the member's SimularEmprestimo flag.
 * Each link click is sent to its own page with Response.Redirect. With no member in session it
 * redirects to Default.aspx. sair_Click empties the session, so any page that checks
 * Session["Associado"] sends the user back there.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Telos.Client.Controls;
using Telos.Server.Compile;

namespace PortalBelrevex
{
	/// <summary>
	/// Summary description for Principal.
	/// </summary>
	public class Principal : System.Web.UI.Page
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
		protected System.Web.UI.WebControls.Label lblNomeAssociado;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				if(Session["Associado"] != null)
				{
					// A null or empty name leaves the label with whatever text the markup gives
					// it.
					if (((Entidades.Associado) Session["Associado"]).Nome != null && ((Entidades.Associado) Session["Associado"]).Nome != "")
						lblNomeAssociado.Text = ((Entidades.Associado) Session["Associado"]).Nome;					
				}
				else
				{
					Response.Redirect("Default.aspx");
				}

				extrato.Enabled = false;
				segundaVia.Enabled = false;
				extEmp.Enabled = false;
				demonstrativo.Enabled = false;
				simulacao.Enabled = false;
				demonstPag.Enabled = false;
				// Unlike the other pages, principal and demonstPag are also gated here, both on
				// HabilitadoSaturno.
				principal.Enabled = false;

				if (System.Convert.ToBoolean(Session["HabilitadoSaturno"]))
				{
					extrato.Enabled = true;
					segundaVia.Enabled = true;
					demonstrativo.Enabled = true;
					demonstPag.Enabled = true;
					principal.Enabled = true;
				}

				if (System.Convert.ToBoolean(Session["HabilitadoTethys"]))
				{
					extEmp.Enabled = true;
					simulacao.Enabled = true;
				}

				// Evaluated last, so SimularEmprestimo overrides the HabilitadoTethys result for
				// simulacao: a Tethys-enabled member with SimularEmprestimo false gets it
				// disabled.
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

		protected void extrato_Click(object sender, System.EventArgs e)
		{
			try
			{
				Response.Redirect("ExtratoUtilizacao.aspx");
			}
			catch(Exception)
			{
				throw;
			}
		}

		protected void segundaVia_Click(object sender, System.EventArgs e)
		{
			try
			{
				Response.Redirect("SegundaViaBoleto.aspx");
			}
			catch(Exception)
			{
				throw;
			}
		}

		protected void extEmp_Click(object sender, System.EventArgs e)
		{
			try
			{
				Response.Redirect("ExtratoEmprestimo.aspx");
			}
			catch(Exception)
			{
				throw;
			}
		}
		protected void demonstrativo_Click(object sender, System.EventArgs e)
		{
			try
			{
				Response.Redirect("DemonstrativoIR.aspx");
			}
			catch(Exception)
			{
				throw;
			}
		}
		protected void demonstPag_Click(object sender, System.EventArgs e)
		{
			try
			{
				Response.Redirect("DemonstrativoPag.aspx");
			}
			catch(Exception)
			{
				throw;
			}
		}
		protected void simulacao_Click(object sender, System.EventArgs e)
		{
			try
			{
				Response.Redirect("SimulacaoEmprestimo.aspx");
			}
			catch(Exception ex)
			{
				// Response.Redirect's ThreadAbortException is caught here and its message put in
				// the name label, but the runtime raises it again at the end of the catch, so the
				// redirect still completes.
				this.lblNomeAssociado.Text = ex.Message;
			}
		}
		protected void download_Click(object sender, System.EventArgs e)
		{
			try
			{
				Response.Redirect("DownloadDocumentos.aspx");
			}
			catch(Exception)
			{
				throw;
			}
		}
		protected void sair_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Session.Clear drops every key, including the Habilitado flags, InfoSessao and
				// idxEmail, so the member check on each page fails and redirects to Default.aspx.
				Session.Clear();
				Session["Associado"] = null;
				Response.Redirect("Default.aspx");
			}
			catch(Exception)
			{
				throw;
			}
		}

		protected void principal_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The principal link leads to MinhaArea.aspx, not to this page.
				Response.Redirect("MinhaArea.aspx");
			}
			catch(Exception)
			{
				throw;
			}
		}
	}
}
