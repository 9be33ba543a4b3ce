<%@ Page Language="C#" AutoEventWireup="true" Inherits="PortalBelrevex.MinhaArea" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Portal Belrevex - Minha Área</title></head>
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
<h2>Minha Área</h2>
<h3>Uregi</h3>
<div id="divUregi" runat="server"></div>
<div id="AdicionaUregi" runat="server" visible="false"><a href="ManutencaoUregi.aspx">Adicionar Uregi</a></div>
<h3>Endereços</h3>
<div id="divEndereco" runat="server"></div>
<div id="AdicionaEndereco" runat="server" visible="false"><a href="ManutencaoEndereco.aspx?idx=-1">Adicionar endereço</a></div>
<h3>Telefones</h3>
<div id="divTelefone" runat="server"></div>
<div id="AdicionaTelefone" runat="server" visible="false"><a href="ManutencaoTelefone.aspx?idx=-1">Adicionar telefone</a></div>
<h3>E-mails</h3>
<div id="divEmail" runat="server"></div>
<div id="AdicionaEmail" runat="server" visible="false"><a href="ManutencaoEmail.aspx?idx=-1">Adicionar e-mail</a></div>
<uc:Footer runat="server" ID="rodape" />
</form>
</body>
</html>
