/*
 * Walks UserDepartment's insurance settings through the shared HR database, in order. It creates
 * an insurance kind, then a legal unit, then a social-insurance place with a rate line for that
 * kind, then a housing-fund place, and finally the unit's pay relation to both places. Each step
 * reuses IDs from the one before it, so the order of the steps matters.
 */
using System.Collections;
using System.Data;
using HumanResourceLib.HumanInfo;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Insurance kinds, social-insurance and housing-fund places of legal units.</summary>
    [Collection("HrDatabase")]
    public class InsurancePlaceTests
    {
        public InsurancePlaceTests(HrDatabase db)
        {
            HrDatabase.Login(1);
        }

        [Fact]
        public void KindsPlacesAndFundSettingsPerLegalUnit()
        {
            UserDepartment ud = new UserDepartment();
            DataRow kind = ud.SaveInsuranceSet(new Hashtable { { "@InsuranceName", "养老保险" }, { "@OrderID", "1" } }).Tables[0].Rows[0];
            Assert.Equal(100, System.Convert.ToInt32(kind["Code"]));
            // A second save with the same name is rejected, and the test checks the row's Summary
            // message rather than its Code.
            Assert.Equal("险种名称已存在！", ud.SaveInsuranceSet(new Hashtable { { "@InsuranceName", "养老保险" } }).Tables[0].Rows[0]["Summary"]);
            Assert.Equal("启用", ud.GetInsuranceSetName(" And A.InsuranceName='养老保险'").Rows[0]["StateName"]);

            Exec("Insert Into BCRM_Legal_Unit(Name) Values(N'社保测试单位')");
            string unit = Rows("Select ID From BCRM_Legal_Unit Where Name=N'社保测试单位'").Rows[0][0].ToString();
            // Within a record, a tab splits each name from its value and ㊣ splits the fields; ζ
            // splits the records. The first record sets the unit's limits and the second is a rate
            // line for the kind just created, and both carry ID 0.
            Success(ud.SaveLegalUnitAndDetail("ID\t0㊣CompanyID\t" + unit + "㊣LowerLimit\t3000㊣UpperLimit\t20000ζID\t0㊣PlaceID\t" + unit + "㊣InsuranceID\t" + kind["ID"] + "㊣CompanyProportion\t16㊣PersonalProportion\t8"));
            DataSet social = ud.GetsocialPlaceList(new Hashtable { { "@Name", "社保测试" } });
            Assert.Equal(20000m, System.Convert.ToDecimal(social.Tables[0].Rows[0]["UpperLimit"]));
            Assert.Equal(16m, System.Convert.ToDecimal(social.Tables[1].Select("InsuranceName='养老保险'")[0]["CompanyProportion"]));

            Hashtable fund = new Hashtable { { "@PlaceCode", unit }, { "@UpperLimit", "10000" }, { "@LowerLimit", "20000" }, { "@CompanyProportion", "12" }, { "@PersonalProportion", "12" } };
            // LowerLimit 20000 is above UpperLimit 10000, so this save returns Code -100. After
            // LowerLimit drops to 2000, the same hashtable saves with Code 100.
            Assert.Equal(-100, System.Convert.ToInt32(ud.SaveFundPlace(fund).Tables[0].Rows[0]["Code"]));
            fund["@LowerLimit"] = "2000";
            Assert.Equal(100, System.Convert.ToInt32(ud.SaveFundPlace(fund).Tables[0].Rows[0]["Code"]));
            DataRow row = ud.GetFundPlaceList(new Hashtable { { "@Name", "社保测试" }, { "@State", "1" } }).Tables[0].Rows[0];
            Assert.Equal(12m, System.Convert.ToDecimal(row["PersonalProportion"]));
            Assert.Equal("管理员", row["UserName"]);

            // the unit's places
            Exec("Insert Into HR_InsurancePlace(PlaceCode,PlaceName) Values('SZ',N'深圳')");
            // Links the unit to the SZ place just inserted and to the fund place keyed by the
            // unit's own ID, so the list can resolve both names.
            Success(ud.Save("CompanyID\t" + unit + "㊣AreaType\tSZ㊣fundPlace\t" + unit));
            DataRow place = ud.GetPayRelationManageList(new Hashtable { { "@Name", "社保测试" } }).Tables[0].Rows[0];
            Assert.Equal("深圳", place["InsurancePlaceName"]);
            Assert.Equal("社保测试单位", place["FundPlaceName"]);
        }
    }
}
