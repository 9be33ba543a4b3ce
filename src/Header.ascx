<%@ Control Language="C#" AutoEventWireup="true" Inherits="PortalBelrevex.Header" %>
<div class="cabecalho"><h1>Portal Belrevex</h1><p>Área do associado</p></div>
