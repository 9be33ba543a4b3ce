/*
 * Renders the associate's profile summary from the session: the Uregi, each address, each phone
 * and each e-mail. Every entry becomes an HTML table row with an Editar link to the matching
 * maintenance page. A section with nothing to show makes its add control visible instead.
 * Displayed values are HTML-encoded before entering the markup. Each link's index is the item's
 * position in its list, which the maintenance pages use to find it in the same session object.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Entidades;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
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


namespace PortalBelrevex
{
    public partial class MinhaArea : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Position counter shared by the sections and reset to 0 before each list, so each
            // link points into its own collection.
            int idx = 0;
            try
            {
                if (Session["Associado"] != null)
                {
                    Associado objAssociado = (Associado)Session["Associado"];
                    string _tabelaMinhaArea = "";
                    // A null or empty Uregi code counts as none and shows the add control.
                    if (objAssociado.CodUregi != null && objAssociado.CodUregi != "")
                    {
                        idx = 0;
                        _tabelaMinhaArea = "<table width=\"100%\">";
                        string valor = HttpUtility.HtmlEncode(objAssociado.NomeUregi);
                        _tabelaMinhaArea += "   <tr>";
                        _tabelaMinhaArea += "       <td width=\"80%\">";
                        _tabelaMinhaArea += "          <h5><ul><li>" + valor + "</li></ul></h5>";
                        _tabelaMinhaArea += "       </td>";
                        _tabelaMinhaArea += "       <td width=\"20%\">";
                        _tabelaMinhaArea += "          <a href=\"ManutencaoUregi.aspx\" alt=\"Clique para editar a Uregi\" >Editar</a>";
                        _tabelaMinhaArea += "       </td>";
                        _tabelaMinhaArea += "   </tr>";
                        _tabelaMinhaArea += "</table>";
                        divUregi.InnerHtml = _tabelaMinhaArea;
                    }
                    else
                        AdicionaUregi.Visible = true;

                    if (objAssociado.Enderecos != null && objAssociado.Enderecos.Count > 0)
                    {
                        idx = 0;
                        _tabelaMinhaArea = "<table width=\"100%\">";
                        string valor;
                        foreach (Endereco end in objAssociado.Enderecos)
                        {
                            // Complement and reference are added with their separators only when
                            // non-empty, so no stray commas appear.
                            valor = HttpUtility.HtmlEncode(end.Logradouro) + ", " + HttpUtility.HtmlEncode(end.NumLogradouro) +
                                   (end.ComplLogradouro != null && end.ComplLogradouro != "" ? ", " + HttpUtility.HtmlEncode(end.ComplLogradouro) : "") +
                                   ", <strong>Bairro </strong>" + HttpUtility.HtmlEncode(end.Bairro) +
                                   ", <strong>Cidade </strong>" + HttpUtility.HtmlEncode(end.Cidade) +
                                   ", <strong>CEP </strong>" + HttpUtility.HtmlEncode(end.Cep) +
                                   (end.PontoReferencia != null && end.PontoReferencia != "" ? ", <strong>Referência </strong>" + HttpUtility.HtmlEncode(end.PontoReferencia) : "");
                            _tabelaMinhaArea += "   <tr>";
                            _tabelaMinhaArea += "       <td width=\"80%\">";
                            _tabelaMinhaArea += "          <h5><ul><li>" + valor + "</li></ul></h5>";
                            _tabelaMinhaArea += "       </td>";
                            _tabelaMinhaArea += "       <td width=\"20%\">";
                            // Address links carry position and Seq joined by "_", e.g. "idx=1_15",
                            // which ManutencaoEndereco splits apart. Seq is URL-encoded, then
                            // attribute-encoded for the href.
                            _tabelaMinhaArea += "          <a href=\"ManutencaoEndereco.aspx?idx=" + idx.ToString() + "_" + HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(Convert.ToString(end.Seq))) + "\" alt=\"Clique para editar o endereço\" >Editar</a>";
                            _tabelaMinhaArea += "       </td>";
                            _tabelaMinhaArea += "   </tr>";
                            idx++;
                        }
                        _tabelaMinhaArea += "</table>";
                        divEndereco.InnerHtml = _tabelaMinhaArea;
                    }
                    else
                        AdicionaEndereco.Visible = true;

                    if (objAssociado.Telefones != null && objAssociado.Telefones.Count > 0)
                    {
                        idx = 0;
                        _tabelaMinhaArea = "<table width=\"100%\">";
                        string valor;
                        foreach (Telefone tel in objAssociado.Telefones)
                        {
                            valor = "(" + HttpUtility.HtmlEncode(Convert.ToString(tel.DddTelefone)) + ") " + HttpUtility.HtmlEncode(Convert.ToString(tel.NumTelefone));
                            // Type codes: "1" is Fixo, "2" Celular, "3" Fax. Any other value, null
                            // included, is labelled BIP; only an empty type leaves the number
                            // unlabelled.
                            if (tel.Tipo != "")
                            {
                                if (tel.Tipo == "1")
                                    valor = "Fixo: " + valor;
                                else if (tel.Tipo == "2")
                                    valor = "Celular: " + valor;
                                else if (tel.Tipo == "3")
                                    valor = "Fax: " + valor;
                                else
                                    valor = "BIP: " + valor;
                            }
                            _tabelaMinhaArea += "   <tr>";
                            _tabelaMinhaArea += "       <td width=\"80%\">";
                            _tabelaMinhaArea += "          <h5><ul><li>" + valor + "</li></ul></h5>";
                            _tabelaMinhaArea += "       </td>";
                            _tabelaMinhaArea += "       <td width=\"20%\">";
                            // Phone and e-mail links carry only the list position.
                            _tabelaMinhaArea += "          <a href=\"ManutencaoTelefone.aspx?idx=" + idx.ToString() + "\" alt=\"Clique para editar o telefone\" >Editar</a>";
                            _tabelaMinhaArea += "       </td>";
                            _tabelaMinhaArea += "   </tr>";
                            idx++;
                        }
                        _tabelaMinhaArea += "</table>";
                        divTelefone.InnerHtml = _tabelaMinhaArea;
                    }
                    else
                        AdicionaTelefone.Visible = true;

                    if (objAssociado.Emails != null && objAssociado.Emails.Count > 0)
                    {
                        idx = 0;
                        _tabelaMinhaArea = "<table width=\"100%\">";
                        foreach (Email eml in objAssociado.Emails)
                        {
                            _tabelaMinhaArea += "   <tr>";
                            _tabelaMinhaArea += "       <td width=\"80%\">";
                            _tabelaMinhaArea += "          <h5><ul><li>" + HttpUtility.HtmlEncode(eml.EmailAssociado) + "</li></ul></h5>";
                            _tabelaMinhaArea += "       </td>";
                            _tabelaMinhaArea += "       <td width=\"20%\">";
                            _tabelaMinhaArea += "          <a href=\"ManutencaoEmail.aspx?idx=" + idx.ToString() + "\" alt=\"Clique para editar o Email\" >Editar</a>";
                            _tabelaMinhaArea += "       </td>";
                            _tabelaMinhaArea += "   </tr>";
                            idx++;
                        }
                        _tabelaMinhaArea += "</table>";
                        divEmail.InnerHtml = _tabelaMinhaArea;
                    }
                    else
                        AdicionaEmail.Visible = true;
                }
                else
                {
                    // Without an associate in session nothing is rendered, and the visitor is sent
                    // to Default.aspx.
                    Response.Redirect("Default.aspx");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
