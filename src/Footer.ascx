<%@ Control Language="C#" AutoEventWireup="true" Inherits="PortalBelrevex.Footer" %>
<div class="rodape"><p>Fundo Belrevex - Portal do Associado</p></div>
