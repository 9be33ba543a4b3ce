/*
 * Lets the signed-in associate choose a new Uregi and submit it. Page_Load fills the list once,
 * from the associate's registration number and CPF, and preselects the current one. botao_Click
 * sends the choice and, on success, updates the Associado kept in session.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Telos;

namespace PortalBelrevex
{
	public class ManutencaoUregi : System.Web.UI.Page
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

		protected System.Web.UI.WebControls.TextBox txtMatricula;
		protected System.Web.UI.WebControls.DropDownList cmbUregi;
		protected System.Web.UI.WebControls.Label lblMensagem;
		protected System.Web.UI.WebControls.Button botao;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				if(Session["Associado"] == null)
				{
					Response.Redirect("Default.aspx");
				}

				// Everything here, link states and list included, runs only on the first request;
				// postbacks skip it.
				if(!IsPostBack)
				{
					extrato.Enabled=false;
					segundaVia.Enabled=false;
					extEmp.Enabled=false;
					demonstrativo.Enabled=false;
					simulacao.Enabled=false;
					if(Convert.ToBoolean(Session["HabilitadoSaturno"]))
					{
						extrato.Enabled=true;
						segundaVia.Enabled=true;
						demonstrativo.Enabled=true;
					}
					if(Convert.ToBoolean(Session["HabilitadoTethys"]))
					{
						extEmp.Enabled=true;
						simulacao.Enabled=true;
					}
					if(((Entidades.Associado)Session["Associado"]).SimularEmprestimo)
						simulacao.Enabled=true;
					else
						simulacao.Enabled=false;  


					InfoSessao objInfoSessao = new InfoSessao();
					Functions objFunctions = new Functions();

					objInfoSessao.Contexto = objFunctions.ObtemContexto();
					Session["InfoSessao"] = objInfoSessao;

					txtMatricula.Text = ((Entidades.Associado)Session["Associado"]).Matricula;
					txtMatricula.Enabled = false;

					System.Data.DataTable dtRetorno;
					Transacoes.Uregi objTransacao = new Transacoes.Uregi();
					DataSet dsUregis = objTransacao.RealizaPesquisaUregi(((Entidades.Associado)Session["Associado"]).Matricula, ((Entidades.Associado)Session["Associado"]).Cpf);
					// Table "lotacao" holds the choices, with text column nome and value column
					// codigo.
					dtRetorno = dsUregis.Tables["lotacao"];

					cmbUregi.Items.Clear();
					cmbUregi.DataSource = dtRetorno;
					cmbUregi.DataTextField = "nome";
					cmbUregi.DataValueField = "codigo";
					cmbUregi.DataBind();
					// Clearing the selection first makes it stay at -1 when no code matches the
					// associate's CodUregi; the loop stops at the first match.
					cmbUregi.SelectedIndex = -1;
			
					for(int i=0; i < dtRetorno.Rows.Count; i ++)
					{
						if(dtRetorno.Rows[i]["codigo"].ToString() == ((Entidades.Associado)Session["Associado"]).CodUregi)
						{
							cmbUregi.SelectedIndex = i;
							break;
						}
					}
				}

			}
			catch(Exception)
			{
				throw;
			}
		}

		protected void botao_Click(object sender, System.EventArgs e)
		{
			Entidades.Associado Assoc = new Entidades.Associado();
			
			try
			{
				lblMensagem.Text = "";
				lblMensagem.Visible = false;

				if (txtMatricula.Text.Trim().Length == 0)
					throw new Exception("Matrícula deve ser informada.");

				// -1 means no item is selected; the message is then shown and nothing is sent.
				if (cmbUregi.SelectedIndex == -1) 
					throw new Exception("Uregi deve ser informada.");

				Assoc = (Entidades.Associado)Session["Associado"];

				Transacoes.Associado objAssociado = new Transacoes.Associado();
				string sMensagem = objAssociado.RealizaManutencaoUregi(Assoc, cmbUregi.SelectedValue);

				// Success is detected only by the word "sucesso" in the returned text; any other
				// text is shown in red as an error.
				if(sMensagem.IndexOf("sucesso")>-1)
				{
					// The label renders its text as markup, so the appended anchor shows as a
					// working link.
					sMensagem = sMensagem + " Clique <a href=\"Principal.aspx\">aqui</a> para voltar à página Principal.";
					lblMensagem.Text = sMensagem;
					lblMensagem.ForeColor = Color.DarkGreen;
					lblMensagem.Visible = true;

					// Assoc is the session object itself, so later pages see the new code and
					// name; storing it again keeps the session entry pointing at it.
					Assoc.CodUregi = cmbUregi.SelectedValue;
					Assoc.NomeUregi = cmbUregi.SelectedItem.Text;
					
					Session["Associado"] = Assoc;
				}
				else
				{
					lblMensagem.Text = sMensagem;
					lblMensagem.ForeColor = Color.Red;
					lblMensagem.Visible = true;
				}
			}
			catch(Exception exc)
			{
				// The message is shown without setting a color, so the label keeps its previous
				// color.
				lblMensagem.Text = exc.Message;
				lblMensagem.Visible = true;
			}
		}

		protected void voltar_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Principal.aspx");	
		}
	}
}
