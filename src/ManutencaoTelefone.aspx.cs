/*
 * Lets a logged-in member add a phone number or edit one of theirs. On the first request,
 * Page_Load enables the menu links from session flags, stores an InfoSessao with a fresh context,
 * fills the type list and copies the query-string idx into Session["idxTelefone"]. botao_Click
 * validates the fields and reads that index back. It then sends the old and new DDD and number to
 * the transaction, and on success updates the phone list of the Associado held in session. An
 * index of -1 means a new phone.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Entidades;
using Telos.Begin.BLL;
using Telos.Core;
using System.Collections.Generic;

namespace PortalBelrevex
{
	public partial class ManutencaoTelefone : System.Web.UI.Page
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			try
			{
				// Response.Redirect ends the request, so the code below runs only when a member is
				// in session.
				if (Session["Associado"] == null)
					Response.Redirect("Default.aspx");

				if (!IsPostBack)
				{
					this.extrato.Enabled = false;
					this.segundaVia.Enabled = false;
					this.extEmp.Enabled = false;
					this.demonstrativo.Enabled = false;
					this.simulacao.Enabled = false;

					// Convert.ToBoolean(null) is false, so a missing flag leaves its links
					// disabled.
					if (Convert.ToBoolean(Session["HabilitadoSaturno"]))
					{
						this.extrato.Enabled = true;
						this.segundaVia.Enabled = true;
						this.demonstrativo.Enabled = true;
					}

					if (Convert.ToBoolean(Session["HabilitadoTethys"]))
					{
						this.extEmp.Enabled = true;
						this.simulacao.Enabled = true;
					}
                    // The member's own SimularEmprestimo setting decides the simulation link,
                    // overriding the Tethys flag set above.
                    if (((Associado)Session["Associado"]).SimularEmprestimo)
                        this.simulacao.Enabled = true;
                    else
                        this.simulacao.Enabled = false;

					InfoSessao infoSessao = new InfoSessao();
					Functions funcoes = new Functions();
					infoSessao.Contexto = funcoes.ObtemContexto();

					Session["InfoSessao"] = infoSessao;

					// Rows are added in display order BIP, Celular, Fax, Fixo, giving indexes 0 to
					// 3, while codigo is the value sent on save. SelectedIndex 1 makes Celular the
					// default.
					DataTable dtTipo = new DataTable("Tipo");
					DataColumn dcCodTipo = new DataColumn("codigo");
					dtTipo.Columns.Add(dcCodTipo);

					dcCodTipo = new DataColumn("nome");
					dtTipo.Columns.Add(dcCodTipo);

					DataRow drTipo = dtTipo.NewRow();
					drTipo["codigo"] = "4";
					drTipo["nome"] = "BIP";
					dtTipo.Rows.Add(drTipo);

					drTipo = dtTipo.NewRow();
					drTipo["codigo"] = "2";
					drTipo["nome"] = "Celular";
					dtTipo.Rows.Add(drTipo);

					drTipo = dtTipo.NewRow();
					drTipo["codigo"] = "3";
					drTipo["nome"] = "Fax";
					dtTipo.Rows.Add(drTipo);

					drTipo = dtTipo.NewRow();
					drTipo["codigo"] = "1";
					drTipo["nome"] = "Fixo";
					dtTipo.Rows.Add(drTipo);

					cmbTipo.Items.Clear();

					cmbTipo.DataSource = dtTipo;
					cmbTipo.DataTextField = "nome";
					cmbTipo.DataValueField = "codigo";
					cmbTipo.DataBind();

					cmbTipo.SelectedIndex = 1;

					this.txtMatricula.Text = ((Associado)Session["Associado"]).Matricula;
					this.txtMatricula.Enabled = false;

					// Reset on every first load so an index left from an earlier edit is not
					// reused when idx is absent.
					Session["idxTelefone"] = -1;
					if (Request.QueryString["idx"] != null)
					{
						int idx = Convert.ToInt32(Request.QueryString["idx"]);
						Session["idxTelefone"] = idx;
						if (idx > -1)
						{
							this.txtDDD.Text = ((Associado)Session["Associado"]).Telefones[idx].DddTelefone;
							this.txtNumero.Text = ((Associado)Session["Associado"]).Telefones[idx].NumTelefone;
							if (((Associado)Session["Associado"]).Telefones[idx].Tipo != "")
							{
								// Maps the stored code to its row in the list above. For example,
								// Tipo "1" (Fixo) selects index 3, and "4" (BIP) selects index 0.
								short tipo = Convert.ToInt16(((Associado)Session["Associado"]).Telefones[idx].Tipo);
								if (tipo == 1) this.cmbTipo.SelectedIndex = 3;
								if (tipo == 2) this.cmbTipo.SelectedIndex = 1;
								if (tipo == 3) this.cmbTipo.SelectedIndex = 2;
								if (tipo == 4) this.cmbTipo.SelectedIndex = 0;
							}
							else
								this.cmbTipo.SelectedIndex = -1;
						}
					}
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		protected void botao_Click(object sender, EventArgs e)
		{
			Associado associado = new Associado();

			int idx = 0;
			try
			{
				this.lblMensagem.Text = "";
				this.lblMensagem.Visible = false;

				// Each failed check throws, and the outer catch shows the message in lblMensagem.
				if (this.txtMatricula.Text.Trim().Length == 0)
					throw new Exception("Matrícula deve ser informada.");

				if (this.cmbTipo.SelectedIndex == -1)
					throw new Exception("Tipo do Telefone deve ser informado.");

				if (this.txtDDD.Text.Trim().Length == 0)
					throw new Exception("DDD deve ser informado.");

				if (this.txtNumero.Text.Trim().Length == 0)
					throw new Exception("Número deve ser informado.");

				if (this.txtNumero.Text.Trim().Length > 0)
				{
					try
					{
						// Only checks that the number is numeric once '-', '(' and ')' are
						// removed. For example, "9999-1234" becomes 99991234; "abc" fails.
						Convert.ToInt64(this.txtNumero.Text.Replace("-", "").Replace("(", "").Replace(")", ""));
					}
					catch (Exception)
					{
						throw new Exception("O Número deve conter apenas números, traço ou parênteses.");
					}
				}

				// The session's own Associado instance is used, so the changes below apply to it
				// directly.
				associado = (Associado)Session["Associado"];

				Transacoes.Associado trans = new Transacoes.Associado();

				// With no idx in the query string the page load left -1 here, so a new phone is added.
				idx = Convert.ToInt32(Session["idxTelefone"]);

				// The old DDD and number come from the stored phone, or are empty for a new one.
				// The new number has the same characters stripped as in the check above.
				string msg = trans.RealizaManutencaoTelefone(associado, this.cmbTipo.SelectedValue,
					((idx > -1) ? associado.Telefones[idx].DddTelefone : ""),
							((idx > -1) ? associado.Telefones[idx].NumTelefone.Replace("-","").Replace("(","").Replace(")","") : ""), 
							this.txtDDD.Text, this.txtNumero.Text.Replace("-", "").Replace("(", "").Replace(")", ""));

				// Success is recognised only by the word "sucesso" appearing in the returned
				// message.
				if (msg.IndexOf("sucesso") > -1)
				{
					msg += " Clique <a href=\"Principal.aspx\">aqui</a> para voltar à página Principal.";
					this.lblMensagem.Text = msg;
					this.lblMensagem.ForeColor = System.Drawing.Color.DarkGreen;
					this.lblMensagem.Visible = true;

					if (idx > -1)
					{
						associado.Telefones[idx].Tipo = this.cmbTipo.SelectedValue;
						// The session keeps the number as typed, formatting characters included,
						// not the stripped form sent to the transaction.
						associado.Telefones[idx].NumTelefone = this.txtNumero.Text;
						associado.Telefones[idx].DddTelefone = this.txtDDD.Text;
					}
					else
					{
						// A new phone is added to the session list, after the phones already there.
						if (associado.Telefones == null) associado.Telefones = new List<Telefone>();
						Telefone tel = new Telefone();
						tel.Tipo = this.cmbTipo.SelectedValue;
						tel.NumTelefone = this.txtNumero.Text;
						tel.DddTelefone = this.txtDDD.Text;
						associado.Telefones.Add(tel);
					}

					Session["Associado"] = associado;
				}
				else
				{
					this.lblMensagem.Text = msg;
					this.lblMensagem.ForeColor = System.Drawing.Color.Red;
					this.lblMensagem.Visible = true;
				}
			}
			catch (Exception ex)
			{
				this.lblMensagem.Text = ex.Message;
				this.lblMensagem.Visible = true;
			}
		}

		protected void voltar_Click(object sender, EventArgs e)
		{
			Response.Redirect("Principal.aspx");
		}
	}
}
