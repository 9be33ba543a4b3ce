<%@ Page Language="C#" AutoEventWireup="true" Inherits="PortalBelrevex._Default" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Portal Belrevex - Acesso</title></head>
<body>
<form id="form1" runat="server">
<uc:Header runat="server" ID="cabecalho" />
<h2>Acesso do associado</h2>
<p>Matrícula: <asp:TextBox ID="txtMatricula" runat="server" /></p>
<p>CPF: <asp:TextBox ID="txtCpf" runat="server" /></p>
<p>Data de Nascimento (dd/mm/aaaa): <asp:TextBox ID="txtDataNascimento" runat="server" /></p>
<p><asp:Button ID="botao" runat="server" Text="Entrar" OnClick="botao_Click" /></p>
<p><asp:Label ID="lblMensagem" runat="server" ForeColor="Red" Visible="false" /></p>
<uc:Footer runat="server" ID="rodape" />
</form>
</body>
</html>
