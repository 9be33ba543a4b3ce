/*
 * Lets the logged-in associate edit one of their addresses or add a new one. On the first load it
 * fills the state list from Session["ListaUF"], reads the "idx" query value to pick an address
 * from the session associate, and preselects its state and city. To do that it calls the
 * state-change handler directly to load cities. Session["idxEndereco"] and Session["seqEndereco"]
 * carry that choice to botao_Click, which validates the form, saves through the Transacoes layer
 * and, on success, updates or appends the address in the session copy.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Entidades;
using Telos.Business;
using Telos.Collections;
using Telos.Server;
using Telos.Server.IO;
using Telos.Server.Dispatcher;
using Telos.Server.Service;
using Telos.Server.Monitor;
using Telos.Server.Security;
using Telos.Server.ADO.Net;
using Telos.Server.ADO.Net.SQLServer;
using Telos.Context;
using Telos.Utility;
using Telos.Exceptions;
using Transacoes;
using Associado = Entidades.Associado;


namespace PortalBelrevex
{
    public partial class ManutencaoEndereco : System.Web.UI.Page
    {
        /// <summary>
        /// Only the first GET sets up the form. On postbacks the controls keep their values through
        /// view state, so typed edits are not overwritten.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (Session["Associado"] == null)
                {
                    Response.Redirect("Default.aspx");
                }

                if (!IsPostBack)
                {
                    extrato.Enabled = false;
                    segundaVia.Enabled = false;
                    extEmp.Enabled = false;
                    demonstrativo.Enabled = false;
                    simulacao.Enabled = false;
                    if (Convert.ToBoolean(Session["HabilitadoSaturno"]) == true)
                    {
                        extrato.Enabled = true;
                        segundaVia.Enabled = true;
                        demonstrativo.Enabled = true;
                    }
                    if (Convert.ToBoolean(Session["HabilitadoTethys"]) == true)
                    {
                        extEmp.Enabled = true;
                        simulacao.Enabled = true;
                    }
                    // SimularEmprestimo overrides the Tethys flag for the simulation link.
                    if (((Associado)Session["Associado"]).SimularEmprestimo)
                        simulacao.Enabled = true;
                    else
                        simulacao.Enabled = false;

                    //recupera as variáveis de ambiente
                    InfoSessao infoSessao = new InfoSessao();

                    //recupera o contexto
                    Functions funcoes = new Functions();
                    infoSessao.Contexto = funcoes.ObtemContexto();

                    //Salva a infoSessao na Session
                    Session["InfoSessao"] = infoSessao;

                    // Starts as an empty table, so the state-matching loop below does nothing when
                    // the session holds no state list.
                    DataTable _listagem = new DataTable("Cidade");
                    // States come from the "unidade" table cached in session, with "nome" shown
                    // and "codigo" as the value. No item is selected until an address is loaded.
                    if ((Session["ListaUF"] != null) && ((DataSet)Session["ListaUF"]).Tables.Contains("unidade") && ((DataSet)Session["ListaUF"]).Tables["unidade"].Rows.Count > 0)
                    {
                        _listagem = ((DataSet)Session["ListaUF"]).Tables["unidade"];
                        cmbUF.Items.Clear();
                        cmbUF.DataSource = _listagem;
                        cmbUF.DataTextField = "nome";
                        cmbUF.DataValueField = "codigo";
                        cmbUF.DataBind();
                        cmbUF.SelectedIndex = -1;
                    }
                    cmbCidade.Items.Clear();

                    txtMatricula.Text = ((Associado)Session["Associado"]).Matricula;
                    txtMatricula.Enabled = false;

                    // -1 marks a new address. It stays -1 when no idx is given or the given
                    // position is negative.
                    Session["idxEndereco"] = -1;
                    if (Request.QueryString["idx"] != null)
                    {
                        string index = Request.QueryString["idx"];
                        // idx has the form "<position>_<sequence>". For "1_15", position 1 in the
                        // associate's Enderecos list is loaded and "15" is kept for the update
                        // call. A non-negative position must come with the "_" part.
                        int idx = Convert.ToInt32(index.Split('_')[0]);
                        Session["idxEndereco"] = idx;
                        if (idx > -1)
                        {
                            Session["seqEndereco"] = Request.QueryString["idx"].Split('_')[1];
                            txtLogradouro.Text = ((Associado)Session["Associado"]).Enderecos[idx].Logradouro;
                            txtNumero.Text = ((Associado)Session["Associado"]).Enderecos[idx].NumLogradouro;
                            txtCompl.Text = ((Associado)Session["Associado"]).Enderecos[idx].ComplLogradouro;
                            txtBairro.Text = ((Associado)Session["Associado"]).Enderecos[idx].Bairro;
                            txtCEP.Text = ((Associado)Session["Associado"]).Enderecos[idx].Cep;
                            txtRef.Text = ((Associado)Session["Associado"]).Enderecos[idx].PontoReferencia;

                            for (int cont = 0; cont < _listagem.Rows.Count; cont++)
                            {
                                // Finds the stored state by its code. Selecting it and calling the
                                // handler with nulls loads that state's cities within this same
                                // request.
                                if (_listagem.Rows[cont]["codigo"].ToString() == ((Associado)Session["Associado"]).Enderecos[idx].UF)
                                {
                                    cmbUF.SelectedIndex = cont;

                                    cmbUF_SelectedIndexChanged(null, null);

                                    // DataSource is still set because the handler bound it earlier
                                    // in this request. The city is then matched by code the same
                                    // way.
                                    if (cmbCidade.DataSource != null && ((DataTable)cmbCidade.DataSource).Rows.Count > 0)
                                    {

                                        for (int contCid = 0; contCid < ((DataTable)cmbCidade.DataSource).Rows.Count; contCid++)
                                        {
                                            if (((DataTable)cmbCidade.DataSource).Rows[contCid]["codigo"].ToString() == ((Associado)Session["Associado"]).Enderecos[idx].CodCidade)
                                            {
                                                cmbCidade.SelectedIndex = contCid;
                                                break;
                                            }

                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Validates the form, then saves through Transacoes.Associado. Failed checks are thrown as
        /// exceptions whose text the catch shows in lblMensagem.
        /// </summary>
        protected void botao_Click(object sender, EventArgs e)
        {
            Entidades.Associado entAssociado = new Entidades.Associado();
            int idx = 0;
            
            try
            {
                lblMensagem.Text = "";
                lblMensagem.Visible = false;
                if (txtMatricula.Text.Trim().Length == 0) throw new Exception("Matrícula deve ser informada.");
                if (txtLogradouro.Text.Trim().Length == 0) throw new Exception("Logadouro deve ser informado.");
                // The number is optional, but when given it must parse as Int64: "123" passes,
                // "12A" fails.
                if (txtNumero.Text.Trim().Length > 0)
                {
                    try
                    {
                        Convert.ToInt64(txtNumero.Text);
                    }
                    catch (Exception)
                    {
                        throw new Exception("Número deve conter apenas números.");
                    }
                }
                if (txtBairro.Text.Trim().Length == 0) throw new Exception("Bairro deve ser informado.");
                if (cmbUF.SelectedIndex == -1) throw new Exception("Estado deve ser informado.");
                if (cmbCidade.SelectedIndex == -1) throw new Exception("Cidade deve ser informada.");
                if (txtCEP.Text.Trim().Length == 0) throw new Exception("CEP deve ser informado.");
                // Hyphens are removed before the numeric test, so "12345-678" passes. The same
                // hyphen-free CEP is sent to the save call.
                if (txtCEP.Text.Trim().Length > 0)
                {
                    try
                    {
                        Convert.ToInt64(txtCEP.Text.Replace("-", ""));
                    }
                    catch (Exception)
                    {
                        throw new Exception("CEP deve conter apenas números.");
                    }
                }

                entAssociado = (Entidades.Associado)Session["Associado"];
                Transacoes.Associado cmnAssociado = new Transacoes.Associado();

                // Reads the choice stored by Page_Load. Session["seqEndereco"] is used only when
                // editing (idx > -1); a new address sends an empty sequence.
                idx = Convert.ToInt32(Session["idxEndereco"]);

                string _resultado = cmnAssociado.RealizaManutencaoEndereco(entAssociado, (idx > -1 ? Session["seqEndereco"].ToString() : ""),
                    txtLogradouro.Text, txtNumero.Text, txtCompl.Text, txtBairro.Text, txtCEP.Text.Replace("-",""), cmbCidade.SelectedValue, txtRef.Text);
                // Success is recognised only by the word "sucesso" in the returned text. Any other
                // text is shown in red.
                if (_resultado.IndexOf("sucesso") > -1)
                {
                    // An HTML link is appended, so the message is rendered as markup.
                    _resultado += " Clique <a href=\"Principal.aspx\">aqui</a> para voltar à página Principal.";
                    lblMensagem.Text = _resultado;
                    lblMensagem.ForeColor = System.Drawing.Color.DarkGreen;
                    lblMensagem.Visible = true;
                    // The session copy is updated to match what was sent, so MinhaArea shows the
                    // change. The stored CEP keeps any hyphen the user typed.
                    if (idx > -1)
                    {
                        entAssociado.Enderecos[idx].Logradouro = txtLogradouro.Text;
                        entAssociado.Enderecos[idx].NumLogradouro = txtNumero.Text;
                        entAssociado.Enderecos[idx].ComplLogradouro = txtCompl.Text;
                        entAssociado.Enderecos[idx].Bairro = txtBairro.Text;
                        entAssociado.Enderecos[idx].UF = cmbUF.SelectedValue;
                        entAssociado.Enderecos[idx].CodCidade = cmbCidade.SelectedValue;
                        entAssociado.Enderecos[idx].Cidade = cmbCidade.SelectedItem.Text;
                        entAssociado.Enderecos[idx].Cep = txtCEP.Text;
                        entAssociado.Enderecos[idx].PontoReferencia = txtRef.Text;
                    }
                    else
                    {
                        // A new address is appended at the end, and the list is created first if
                        // the associate had none. Its Seq is not set here.
                        if (entAssociado.Enderecos == null) entAssociado.Enderecos = new System.Collections.Generic.List<Entidades.Endereco>();
                        Entidades.Endereco objEndereco = new Entidades.Endereco();
                        objEndereco.Logradouro = txtLogradouro.Text;
                        objEndereco.NumLogradouro = txtNumero.Text;
                        objEndereco.ComplLogradouro = txtCompl.Text;
                        objEndereco.Bairro = txtBairro.Text;
                        objEndereco.UF = cmbUF.SelectedValue;
                        objEndereco.CodCidade = cmbCidade.SelectedValue;
                        objEndereco.Cidade = cmbCidade.SelectedItem.Text;
                        objEndereco.Cep = txtCEP.Text;
                        objEndereco.PontoReferencia = txtRef.Text;
                        entAssociado.Enderecos.Add(objEndereco);
                    }
                    Session["Associado"] = entAssociado;
                }
                else
                {
                    lblMensagem.Text = _resultado;
                    lblMensagem.ForeColor = System.Drawing.Color.Red;
                    lblMensagem.Visible = true;
                }
            }
            catch (Exception ex)
            {
                lblMensagem.Text = ex.Message;
                lblMensagem.Visible = true;
            }
        }

        protected void voltar_Click(object sender, EventArgs e)
        {
            Response.Redirect("Principal.aspx");
        }

        /// <summary>
        /// Loads the cities of the selected state by its code; it is called both by the dropdown
        /// and directly from Page_Load. If the search returns no "cidade" rows, the city list is
        /// left as it was.
        /// </summary>
        protected void cmbUF_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbUF.SelectedIndex > -1)
            {
                Transacoes.Cidade objCmn = new Transacoes.Cidade();
                DataSet _listagem = objCmn.RealizaPesquisaCidade("", cmbUF.SelectedValue);
                if (_listagem != null && _listagem.Tables.Contains("cidade") && _listagem.Tables["cidade"].Rows.Count > 0)
                {
                    cmbCidade.Items.Clear();
                    cmbCidade.DataSource = _listagem.Tables["cidade"];
                    cmbCidade.DataTextField = "nome";
                    cmbCidade.DataValueField = "codigo";
                    cmbCidade.DataBind();
                    cmbCidade.SelectedIndex = -1;
                }
            }
        }
    }
}
