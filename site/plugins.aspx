<%@ Page Language="C#" %>
<%@ Register TagPrefix="plug" Namespace="ExamplePlug" Assembly="ExamplePlug" %>
<%-- Hosts the two example plug-ins as a space page places its modules. --%>
<html>
<body>
<plug:TestPlug ID="TestPlug" runat="server" />
<plug:TestTime ID="TestTime" runat="server" />
</body>
</html>
