<%@ Page Language="C#" AutoEventWireup="true" Inherits="PortalBelrevex.SimulacaoEmprestimo" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Portal Belrevex - Simulação de Empréstimo</title></head>
<body>
<form id="form1" runat="server">
<uc:Header runat="server" ID="cabecalho" />
<ul class="menu">
<li><asp:HyperLink ID="principal" runat="server" NavigateUrl="MinhaArea.aspx">Minha Área</asp:HyperLink></li>
<li><asp:HyperLink ID="extrato" runat="server" NavigateUrl="ExtratoUtilizacao.aspx">Extrato de Utilização</asp:HyperLink></li>
<li><asp:HyperLink ID="demonstPag" runat="server" NavigateUrl="DemonstrativoPag.aspx">Demonstrativo de Pagamento</asp:HyperLink></li>
<li><asp:HyperLink ID="demonstrativo" runat="server" NavigateUrl="DemonstrativoIR.aspx">Demonstrativo de IR</asp:HyperLink></li>
<li><asp:HyperLink ID="segundaVia" runat="server" NavigateUrl="SegundaViaBoleto.aspx">Segunda Via de Boleto</asp:HyperLink></li>
<li><asp:HyperLink ID="extEmp" runat="server" NavigateUrl="ExtratoEmprestimo.aspx">Extrato de Empréstimo</asp:HyperLink></li>
<li><asp:HyperLink ID="simulacao" runat="server" NavigateUrl="SimulacaoEmprestimo.aspx">Simulação de Empréstimo</asp:HyperLink></li>
<li><asp:HyperLink ID="download" runat="server" NavigateUrl="DownloadDocumentos.aspx">Documentos</asp:HyperLink></li>
<li><asp:HyperLink ID="sair" runat="server" NavigateUrl="Default.aspx">Sair</asp:HyperLink></li>
</ul>
<h2>Simulação de Empréstimo</h2>
<p>Matrícula: <asp:TextBox ID="txtMatricula" runat="server" /></p>
<p>Fundo: <asp:DropDownList ID="DropDownList1" runat="server">
<asp:ListItem Value="1">Fundo de Empréstimo I</asp:ListItem>
<asp:ListItem Value="2">Fundo de Empréstimo II</asp:ListItem>
</asp:DropDownList></p>
<p>Salário líquido: <asp:TextBox ID="txtSalarioLiquido" runat="server" /></p>
<p>Valor do empréstimo: <asp:TextBox ID="txtValorEmprestimo" runat="server" /></p>
<p>Número de parcelas (até 24): <asp:TextBox ID="txtNumeroParcelas" runat="server" /></p>
<p><asp:Button ID="botao" runat="server" Text="Gerar" OnClick="botao_Click" />
<asp:Button ID="voltar" runat="server" Text="Voltar" OnClick="voltar_Click" /></p>
<p><asp:Label ID="lblMensagem" runat="server" ForeColor="Red" Visible="false" /></p>
<uc:Footer runat="server" ID="rodape" />
</form>
</body>
</html>
