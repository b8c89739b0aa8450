<%@ Control Language="C#" %>
<div class="testTime"><asp:Literal ID="time" runat="server" /></div>
