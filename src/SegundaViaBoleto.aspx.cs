/*
 * Lists the associate's open payment slips as an HTML table. Page_Load sets the menu links and
 * calls carregaBoletos on every request. carregaBoletos parses the record string from
 * BoletosEmAberto into rows and writes the table into lblMensagem. Any failure hides divImagem and
 * shows the message in red.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Telos;
using Entidades;

namespace PortalBelrevex
{
	public class SegundaViaBoleto : System.Web.UI.Page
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
		protected System.Web.UI.HtmlControls.HtmlForm Form2;
		protected System.Web.UI.WebControls.Label lblMensagem;
		protected System.Web.UI.HtmlControls.HtmlGenericControl cedente;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divImagem;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				if(Session["Associado"] == null)
				{
					Response.Redirect("Default.aspx");
				}
				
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
				if(((Associado)Session["Associado"]).SimularEmprestimo)
					simulacao.Enabled=true;
				else
					simulacao.Enabled=false;  

				// Runs on postbacks too, so the table is rebuilt from a fresh call each time.
				carregaBoletos();
			}
			catch(Exception exc)
			{
				divImagem.Visible = false;
				lblMensagem.ForeColor = System.Drawing.Color.Red;
				lblMensagem.Text = exc.Message;
			}
		}

		private void carregaBoletos()
		{
			InfoSessao objInfoSessao = new InfoSessao();
			Functions objFunctions = new Functions();
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			string classeEstilo = "texto";
			string strRetorno = "";
			Associado objAssoc = new Associado();

			objInfoSessao.Contexto = objFunctions.ObtemContexto();
			objAssoc=(Associado)Session["Associado"];

			Transacoes.SegundaViaBoleto objTransacao = new Transacoes.SegundaViaBoleto();
			strRetorno = objTransacao.BoletosEmAberto(objAssoc);
			// A missing CNPOperadora value throws here, and Page_Load turns that into a red
			// message.
			cedente.InnerText = "CNPJ Cedente: "+objInfoSessao.Contexto.CustomValue["CNPOperadora"].ToString();
			if (strRetorno != null && strRetorno != "")
			{
				sb.Append("<table width='100%' border='0' cellspacing='10'>");
				sb.Append("<tr>");
				sb.Append("   <td width='19%' class='titulo_interna' style='height: 18px'><u>Mês de Referência</u></td>");
				sb.Append("   <td width='19%' class='titulo_interna' style='height: 18px'><u>Vencimento</u></td>");
				sb.Append("   <td width='19%' class='titulo_interna' style='height: 18px'><u>Valor</u></td>");
				sb.Append("   <td width='24%' class='titulo_interna' style='height: 18px'><u>Número do Documento</u></td>");
				sb.Append("   <td width='19%' class='titulo_interna' style='height: 18px'><u>Segunda Via</u></td>");
				sb.Append("</tr>"); 
				
				// Records are separated by ';' and the loop stops one short of the last piece, so
				// the string is expected to end with ';'. "a;b;" gives a, b and an empty piece,
				// and only a and b are read.
				string[] sBoletos = strRetorno.Split(';');
				for(int i=0 ; i < sBoletos.Length - 1 ; i ++)
				{
					// Fields are separated by '+': index 1 is the due date, 2 the amount, 3 the
					// reference and 4 the document number; index 0 is not used. A record with
					// fewer than five fields throws.
					string[] sBoleto = sBoletos[i].Split('+');
					// Records without a document number are skipped.
					if (sBoleto[4] != "")
					{
						sb.Append("<tr>");
						// The reference needs at least six characters and is read as year, then
						// month: "123456" shows as "56/1234".
						sb.Append("   <td class="+classeEstilo+">"+ sBoleto[3].Substring(4,2) +"/"+ sBoleto[3].Substring(0,4) + "</td>");
						sb.Append("   <td class="+classeEstilo+">"+ sBoleto[1] + "</td>");
						sb.Append("   <td class="+classeEstilo+">R$"+ sBoleto[2] + "</td>");
						sb.Append("   <td class="+classeEstilo+">"+ sBoleto[4] + "</td>");
						// Every row gets the same fixed anchor and barcode image, whatever the
						// record holds.
						sb.Append("   <td class="+classeEstilo+"><a href=\"https://www63.bb.com.br/portalbb/boleto/boletos/hc21e,802,3322,10343.bbx?_ga=2.237377152.1496865423.1520522455-1530992817.1520522455\" target=_blank>" +
						"<img src=\"Estilos/Imagens/CodBarra_1.bmp\" border = '0'/></a></td>");
						sb.Append("</tr>");
					}
				}
				sb.Append("</table>");
				// The label renders the built text as markup, so the table appears and divImagem
				// is shown with it.
				divImagem.Visible = true;
				lblMensagem.ForeColor = System.Drawing.Color.Black;
				lblMensagem.Text = sb.ToString();
			}
			else
			{		
				divImagem.Visible = false;
				lblMensagem.ForeColor = System.Drawing.Color.Black;
				lblMensagem.Text = "Não foi encontrada nenhuma cobrança em aberto.";
			}
		}
	}
}
