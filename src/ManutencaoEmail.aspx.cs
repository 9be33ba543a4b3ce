/*
 * Lets a signed-in member add a new e-mail address or replace a registered one, passing the change
 * to Transacoes.Associado and showing its reply. The first load sets the menu links from session
 * flags and shows the member's matricula read-only. It also stores in Session["idxEmail"] which
 * e-mail the page edits, taken from the idx query value. botao_Click reads that key back on
 * postback, so the page must first be opened by a GET. On success the member object in session is
 * updated to match, so later pages see the new address.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Configuration;
using PortalBelrevex;

using Telos.Context;
using Telos.Persistence;
using Telos.Framework;
using Telos.Fault;
using Telos.Cache;
using Telos.Collections;
using Telos.Persistence.Message;
using Telos.Session;
using Telos.Server;
using Telos.Web.UI;
using Telos.Server.Compile;
using Telos.Server.IO;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using Logger=Telos.Persistence.Message.Logger;

namespace PortalBelrevex

{
	/// <summary>
	/// Summary description for ManutencaoEmail.
	/// </summary>
	public class ManutencaoEmail : System.Web.UI.Page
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
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.Label lblMensagem;
		protected System.Web.UI.WebControls.Button botao;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Verifica se o sessao está ativa (se possui um associado na sessao)
				if(Session["Associado"] == null)
				{
					Response.Redirect("Default.aspx");
				}
				// Link states and the fields below are set only on the first request; on postbacks
				// the controls keep them through view state and posted data, so the edited text is
				// not overwritten.
				if (!IsPostBack)
				{
					this.extrato.Enabled = false;
					this.segundaVia.Enabled = false;
					this.extEmp.Enabled = false;
					this.demonstrativo.Enabled = false;
					this.simulacao.Enabled = false;
				
					// Convert.ToBoolean turns a missing flag (null) into false, so a session
					// without it leaves those links disabled.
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

					// Checked after HabilitadoTethys, so the member's SimularEmprestimo flag has
					// the final say over simulacao.
					if (((Entidades.Associado) Session["Associado"]).SimularEmprestimo)
						simulacao.Enabled = true;
					else
						simulacao.Enabled = false;

					InfoSessao infoSessao = new InfoSessao();
					Functions functions  = new Functions();
					infoSessao.Contexto  = functions.ObtemContexto();
					Session["InfoSessao"] = infoSessao;

					this.txtMatricula.Text = ((Entidades.Associado) Session["Associado"]).Matricula;
					this.txtMatricula.Enabled = false;

					// idx selects which registered e-mail to edit, and -1 or no idx means a new
					// one; an index outside Emails throws and fails the load.
					Session["idxEmail"] = -1;
					if ((Request.QueryString["idx"] != null))
					{
						// A non-numeric idx makes Convert.ToInt32 throw, and the catch below
						// rethrows it.
						int idx = System.Convert.ToInt32(Request.QueryString["idx"]);
						Session["idxEmail"] = idx;
						if (idx > -1)
							this.txtEmail.Text = ((Entidades.Associado) Session["Associado"]).Emails[idx].EmailAssociado;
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
			Entidades.Associado associado = new Entidades.Associado();
			int idx = 0;
			try 
			{
				// Limpa mensagens atuais
				lblMensagem.Text = "";
				lblMensagem.Visible = false;

				// Valida campos 
				if(this.txtMatricula.Text.Trim().Length == 0)
					throw new Exception("Matrícula deve ser informada.");

				if(this.txtEmail.Text.Trim().Length == 0)
					throw new Exception("Email deve ser informado.");

				// Only the presence of both characters is checked, in any position: "a.b@c"
				// passes, "ab@c" fails.
				if(this.txtEmail.Text.IndexOf('@') == -1 || this.txtEmail.Text.IndexOf('.') == -1)
					throw new Exception("Email informado é inválido.");
				
				associado = (Entidades.Associado) Session["Associado"];

				Transacoes.Associado transaction = new Transacoes.Associado();
				idx = System.Convert.ToInt32(Session["idxEmail"]);
				// The old address is sent as the second argument, or an empty string when adding;
				// for example idx 1 sends Emails[1] as the address to replace.
				string resposta = transaction.RealizaManutencaoEmail(associado, (idx > -1 ? associado.Emails[idx].EmailAssociado : ""), this.txtEmail.Text);

				// Success is recognised only by the substring "sucesso" in the returned text,
				// case-sensitively; any other reply is shown in red.
				if(resposta.IndexOf("sucesso") > -1)
				{
					// The label writes its text without encoding, so the appended anchor renders
					// as a working link.
					resposta += " Clique <a href=\"Principal.aspx\">aqui</a> para voltar à página Principal.";
					this.lblMensagem.Text = resposta ;
					this.lblMensagem.ForeColor = System.Drawing.Color.DarkGreen;
					this.lblMensagem.Visible = true;
					if(idx > -1)
						associado.Emails[idx].EmailAssociado = this.txtEmail.Text;
					else
					{
						// With no index, the new e-mail is added after the ones already held in
						// session.
						if (associado.Emails == null) associado.Emails = new System.Collections.Generic.List<Entidades.Email>();
						Entidades.Email email = new Entidades.Email();
						email.EmailAssociado = this.txtEmail.Text;
						associado.Emails.Add(email);
					}
					
					Session["Associado"] = associado;
				}
				else
				{
					this.lblMensagem.Text = resposta;
					this.lblMensagem.ForeColor = System.Drawing.Color.Red;
					this.lblMensagem.Visible = true;
				}
			} 
			catch (Exception ex) 
			{
				// Validation failures arrive here as exceptions, so their messages are what the
				// user sees.
				this.lblMensagem.Text = ex.Message;
				this.lblMensagem.Visible = true;
			}

		}
		protected void voltar_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Principal.aspx");
		}
	}
}
