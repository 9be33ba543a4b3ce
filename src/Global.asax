<%@ Application Inherits="PortalBelrevex.Global" %>
