-- 重建奖惩视图 V_HR_Punishments：每条奖惩记录带类别名称、奖励金额、惩罚金额与对象姓名
CREATE PROCEDURE HR_Punishments_CreateView
AS
BEGIN
    IF EXISTS(SELECT 1 FROM sysobjects WHERE name='V_HR_Punishments')
        EXEC('DROP VIEW V_HR_Punishments')
    EXEC('CREATE VIEW V_HR_Punishments AS
SELECT A.ID,A.PunishmentsTitle,A.PunishmentsDate,A.PunishmentsUserID,U.UserName,T.PunishmentsName,T.PunishmentsType,
    CASE WHEN T.PunishmentsType=''1'' THEN A.PunishmentsMoney ELSE 0 END AS RewardMoney,
    CASE WHEN T.PunishmentsType=''2'' THEN A.PunishmentsMoney ELSE 0 END AS PunishMoney
FROM Hr_Punishments A
LEFT JOIN Hr_PunishmentsType T ON A.PunishmentsTypeID=T.PunishmentsTypeID
LEFT JOIN System_Users U ON A.PunishmentsUserID=U.UserID')
    RETURN 0
END
GO
