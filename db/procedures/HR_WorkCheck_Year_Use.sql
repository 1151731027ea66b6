-- 重算员工（@Users 逗号分隔）各年的已休年假：计入年假（IsYear=1）的考勤天数按考勤月结所属年份合计
CREATE PROCEDURE HR_WorkCheck_Year_Use
    @Users varchar(8000),
    @UserID bigint
AS
BEGIN
    UPDATE HR_WorkCheckYear
    SET UseDays = IsNull((SELECT Sum(IsNull(A.Number,0)) FROM HR_WorkCheck A
                          INNER JOIN HR_WorkCheckType W ON A.WorkCheckType = W.ID AND W.IsYear = 1
                          INNER JOIN HR_MonthClosing M ON A.CheckDate >= M.BeginDate AND A.CheckDate <= M.EndDate
                          WHERE A.UserID = HR_WorkCheckYear.UserID AND M.CloseMonth / 100 = HR_WorkCheckYear.CheckYear), 0)
    WHERE UserID IN (SELECT F1 FROM f_splitstr(@Users, ','))
    RETURN 0
END
GO
