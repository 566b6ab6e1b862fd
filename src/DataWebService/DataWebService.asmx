<%@ WebService Language="C#" Class="CalriLin.DataWebService" %>
