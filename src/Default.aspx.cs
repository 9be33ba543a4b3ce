/*
 * Logs an associate into the portal using registration number, CPF and birth date. Page_Load
 * clears the session. The click handler validates the fields, stores the associado in Session,
 * asks Login whether each of two back-end systems recognises it, and stores both flags. If either
 * answers yes, it caches the state list from Cidade in Session and redirects to Principal.aspx.
 * Otherwise, or when any step throws, it shows the text in lblMensagem.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Transacoes;
using Entidades;
using Associado = Entidades.Associado;
using Login = Transacoes.Login;

namespace PortalBelrevex
{
	public class _Default : System.Web.UI.Page
	{
        protected System.Web.UI.WebControls.TextBox txtMatricula;
        protected System.Web.UI.WebControls.TextBox txtDataNascimento;
        protected System.Web.UI.WebControls.TextBox txtCpf;
        protected System.Web.UI.WebControls.Label lblMensagem;
        protected System.Web.UI.WebControls.Button botao;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            try
            { 
                // Runs on every request, postbacks included, so the associado and flags from an
                // earlier login are dropped before a new attempt; DemonstrativoIR sends the user
                // back here whenever the Associado session entry is null.
                Session.Clear();
                Session["Associado"] = null;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        protected void botao_Click(object sender, System.EventArgs e)
        {
            bool Autorizado = false;
            bool Habilitado = false;
            Associado associado = new Associado();

            try
            {
                lblMensagem.Text = "";
                lblMensagem.Visible = false;

                // Each failed check throws a message that the outer catch shows in lblMensagem, so
                // validation stops at the first empty field.
                if (txtMatricula.Text.Trim().Length == 0) throw new System.Exception("Matrícula deve ser informada.");
                if (txtCpf.Text.Trim().Length == 0) throw new System.Exception("CPF deve ser informado.");
                if (txtDataNascimento.Text.Trim().Length == 0) throw new System.Exception("Data de Nascimento deve ser informada.");

                // Verifica se a data nascimento é uma data válida
                try
                {
                    Convert.ToDateTime(txtDataNascimento.Text);
                }
                catch
                {
                    throw new System.Exception("Data de Nascimento inválida.");
                }

                associado.Matricula = txtMatricula.Text.Trim().Length == 0 ? "0" : txtMatricula.Text.Trim();
                // Dots and hyphens are stripped, so 111.222.333-44 is sent as 11122233344.
                associado.Cpf = txtCpf.Text.Trim().Replace(".", "").Replace("-", "");
                associado.DataNascimento = Convert.ToDateTime(txtDataNascimento.Text);

                // Stored before either login call, so the associado stays in session even when
                // both lookups fail.
                Session["Associado"] = associado;

                Login login = new Login();

                Autorizado = login.RealizaLoginSaturno(associado);

                Habilitado = login.RealizaLoginTethys(associado);

                // Both flags are read by the later pages to decide which menu links are enabled.
                Session["HabilitadoSaturno"] = Autorizado;
                Session["HabilitadoTethys"] = Habilitado;

                if (Autorizado || Habilitado)
                {
                    Cidade cidade = new Cidade();

                    System.Data.DataSet lstUfSet = cidade.RealizaPesquisaUF("");

                    Session["ListaUF"] = lstUfSet;

                    Response.Redirect("Principal.aspx");
                }
                else
                {
                    lblMensagem.Text = "Associado não encontrado!";
                    lblMensagem.Visible = true;
                }
            }
            catch (System.Exception ex)
            {
                lblMensagem.Text = ex.Message;
                lblMensagem.Visible = true;
            }
        }
	}
}
