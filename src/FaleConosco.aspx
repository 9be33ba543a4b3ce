<%@ Page Language="C#" AutoEventWireup="true" Inherits="PortalBelrevex.FaleConosco" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Portal Belrevex - Fale Conosco</title></head>
<body>
<form id="form1" runat="server">
<uc:Header runat="server" ID="cabecalho" />
<h2>Fale Conosco</h2>
<p><asp:Label ID="Label1" runat="server" AssociatedControlID="inputNome" Text="Nome:" /> <asp:TextBox ID="inputNome" runat="server" /></p>
<p><asp:Label ID="Label2" runat="server" AssociatedControlID="inputEmail" Text="E-mail:" /> <asp:TextBox ID="inputEmail" runat="server" /></p>
<asp:RadioButtonList ID="RadioButtonList1" runat="server">
<asp:ListItem Selected="True">Dúvida</asp:ListItem>
<asp:ListItem>Sugestão</asp:ListItem>
<asp:ListItem>Reclamação</asp:ListItem>
<asp:ListItem>Elogio</asp:ListItem>
</asp:RadioButtonList>
<p><asp:Label ID="Label3" runat="server" AssociatedControlID="inputMensagem" Text="Mensagem:" /><br />
<asp:TextBox ID="inputMensagem" runat="server" TextMode="MultiLine" Rows="6" Columns="60" /></p>
<p><asp:Button ID="EnviarButton" runat="server" Text="Enviar" OnClick="EnviarButton_Click" /></p>
<uc:Footer runat="server" ID="rodape" />
</form>
</body>
</html>
