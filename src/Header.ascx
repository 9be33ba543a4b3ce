<%@ Control Language="C#" AutoEventWireup="true" Inherits="PortalBelrevex.Header" %>
<div class="cabecalho"><h1>Portal Belrevex</h1><p>Área do associado - <a href="FaleConosco.aspx">Fale Conosco</a></p></div>
