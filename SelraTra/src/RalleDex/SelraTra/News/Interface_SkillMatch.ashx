<%@ WebHandler Language="C#" Class="RalleDex.SelraTra.News.Interface_SkillMatch" %>
