/*
 * Turns a registration ID from the request into a Word document sent back for download. Page_Load
 * always hands off to Down, which reads id and typeId and picks either the training registration
 * receipt (typeId 1) or the tax declaration form (typeId 2). Both exporters load a .doc template
 * with Aspose.Words, query the registration rows, move a DocumentBuilder to named bookmarks and
 * write values there, then stream the finished document into the HTTP response. The receipt also
 * creates or reuses one QR code image per student and records a newly created image name in the
 * database. The tax form builds its item rows as HTML sized from the template's own table and
 * writes totals, including an amount in Chinese capital numerals from ToChinaMoney.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using RegisterManagerLib;
using RegisterManager.CompanyMember;
using Aspose.Words;
using System.Drawing;
using System.Text;
using System.IO;

namespace RalleDex.SelraTra.Training
{
    public partial class download : System.Web.UI.Page
    {
        /// <summary>
        /// Business objects are created with every page instance, and ASP.NET builds a new Page for
        /// each request, so none of them carries state between requests.
        /// </summary>
        private CompanyMember cmBll = new CompanyMember();
        private CompanyMemberRecommen cmrBll = new CompanyMemberRecommen();
        /// <summary>
        /// GetCompanyName uses this object to look up a company by resource ID.
        /// </summary>
        private RegisterManager.Activity.CompanyDeveloperInfo developBll = new RegisterManager.Activity.CompanyDeveloperInfo();
        protected void Page_Load(object sender, EventArgs e)
        {
            // The value comes from the posted form alone. Every value, including a missing one on
            // a plain GET link, reaches Down, so the switch never refuses a request.
            string method = Request.Form["method"];
            switch (method)
            {
                case "down":
                    Down();
                    break;
                default:
                    Down();
                    break;
            }
        }
        protected void Down()
        {
            // The HttpRequest indexer searches the query string, form, cookies and server
            // variables in turn, so id and typeId may arrive by either GET or POST.
            string ID = Request["id"];
            string typeId = Request["typeId"];
            // A missing parameter is null, not "", so it passes this check. A null typeId then
            // falls to the switch's default case, which writes nothing.
            if (typeId == "" || ID == "")
            {
                Response.Write(@"<script type='text/javascript'>alert('参数有误')</script>");
            }
            else
            {
                // "1" exports the registration receipt and "2" exports the tax form. Any other
                // typeId returns no document.
                switch (typeId)
                {
                    case "1":
                        this.DownCompany(ID);
                        break;
                    case "2":
                        this.DownTaxTemplate(ID);
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// 导出到企业word
        /// </summary>
        /// <param name="ID"></param>
        private void DownCompany(string ID)
        {
            // The receipt export has a single implementation, DownByTemplate.
            DownByTemplate(ID);
        }
        private void DownByTemplate(string ID)
        {
            try
            {
                // MapPath resolves the template relative to this page's folder, so moving the page
                // or the module folder breaks the lookup. The loaded copy is only filled in memory
                // and the template file on disk is never written.
                string TemplateDoc = Server.MapPath("../module/武汉市物业服务项目经理培训报名回执表.doc");
                // The download name is built from the current time down to the second, so two
                // requests in the same second get the same file name.
                string outPutDoc = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";

                Document doc = new Document(TemplateDoc);
                DocumentBuilder docBuilder = new DocumentBuilder(doc);
                // Each returned row is one student in the registration, and the loop below writes
                // every row into the same document.
                DataTable memberRegister = new MemberRegister().QueryByMemberRegisterID(ID);

                //书签替换
                if (memberRegister != null && memberRegister.Rows.Count > 0)
                {
                    // Bookmark names carry a suffix taken from the row index, except for row 0,
                    // which uses the bare name. Row 0 fills "MemberName", row 1 fills
                    // "MemberName1", row 2 fills "MemberName2". When the template has no bookmark
                    // for a row, MoveToBookmark returns false and that field is skipped without
                    // error.
                    for (int j = 0; j < memberRegister.Rows.Count; j++)
                    {
                        string num = "";
                        if (j > 0) num = j.ToString();
                        int MemberType = 0;
                        int IsHotelFeeUnion = 1;
                        decimal dPrice = 0, dDiscountPrice = 0, dHotelPrice = 0, dHotelPrice2 = 0, dlunchPrice = 0, dHotelMealsPrice = 0, dMaterialPrice = 0;
                        // The class query filters on the registration ID, not on the row, so every
                        // student gets the same class, prices and dates. A non-numeric ID makes
                        // long.Parse throw, and the catch block reports it.
                        DataTable trainingClass = new TrainingClass().QueryNewTrainingClass(" And A.MemberRegisterID=" + long.Parse(ID));
                        if (trainingClass != null && trainingClass.Rows.Count > 0)
                        {
                            // Only the first class row is read. If no class is found, MemberType
                            // stays 0, IsHotelFeeUnion stays 1 and all prices stay 0.
                            MemberType = PublicFuction.CNullToInt(trainingClass.Rows[0]["MemberType"]);
                            IsHotelFeeUnion = PublicFuction.CNullToInt(trainingClass.Rows[0]["IsHotelFeeUnion"]);
                            dPrice = PublicFuction.CNullToDec(trainingClass.Rows[0]["Price"]);
                            dDiscountPrice = PublicFuction.CNullToDec(trainingClass.Rows[0]["DiscountPrice"]);
                            dHotelPrice = PublicFuction.CNullToDec(trainingClass.Rows[0]["HotelPrice"]);
                            dHotelPrice2 = PublicFuction.CNullToDec(trainingClass.Rows[0]["HotelPrice2"]);
                            dlunchPrice = PublicFuction.CNullToDec(trainingClass.Rows[0]["lunchPrice"]);
                            dHotelMealsPrice = PublicFuction.CNullToDec(trainingClass.Rows[0]["HotelMealsPrice"]);
                            if (docBuilder.MoveToBookmark("Title")) docBuilder.Write(PublicFuction.CNullToStr(trainingClass.Rows[0]["TrainingClassName"]));
                            // Start and end dates are written as one range, for example
                            // "2021-03-01~2021-03-05".
                            if (docBuilder.MoveToBookmark("InDate" + num)) docBuilder.Write(PublicFuction.CNullToDate(trainingClass.Rows[0]["InDate"]).ToString("yyyy-MM-dd") + "~" + PublicFuction.CNullToDate(trainingClass.Rows[0]["OutDate"]).ToString("yyyy-MM-dd"));
                            // The place and its contact are joined behind the Chinese labels for
                            // address and contact.
                            if (docBuilder.MoveToBookmark("StudyPlace" + num)) docBuilder.Write("地址:" + PublicFuction.CNullToStr(trainingClass.Rows[0]["StudyPlace"]) + ";联系:" + PublicFuction.CNullToStr(trainingClass.Rows[0]["StudyLink"]));
                            // CreateDate is the moment of export, written with the Chinese year,
                            // month and day characters, not any date stored on the class.
                            if (docBuilder.MoveToBookmark("CreateDate" + num)) docBuilder.Write(DateTime.Now.ToString("yyyy年MM月dd日"));
                        }
                        // The RegisterID bookmark receives the student number. The same value is
                        // the first field of the QR content below.
                        if (docBuilder.MoveToBookmark("RegisterID" + num)) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[j]["StudentNo"]));
                        if (docBuilder.MoveToBookmark("WorkCompany" + num)) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[j]["WorkCompany"]));
                        if (docBuilder.MoveToBookmark("MemberName" + num)) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[j]["MemberName"]));
                        if (docBuilder.MoveToBookmark("Sex" + num)) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[j]["Sex"]));
                        if (docBuilder.MoveToBookmark("CardID" + num)) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[j]["CardID"]));
                        if (docBuilder.MoveToBookmark("JobTitleName" + num)) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[j]["JobTitleName"]));
                        if (docBuilder.MoveToBookmark("Mobile" + num)) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[j]["Mobile"]));
                        if (docBuilder.MoveToBookmark("Phone" + num)) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[j]["Phone"]));
                        if (docBuilder.MoveToBookmark("Email" + num)) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[j]["Email"]));
                        if (docBuilder.MoveToBookmark("District" + num)) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[j]["District"]));
                        if (docBuilder.MoveToBookmark("OfficeProjectName" + num)) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[j]["OfficeProjectName"]));
                        if (docBuilder.MoveToBookmark("OfficeProjectAddress" + num)) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[j]["OfficeProjectAddress"]));

                        int tDays = PublicFuction.CNullToDate(memberRegister.Rows[j]["InDate"]).Subtract(PublicFuction.CNullToDate(memberRegister.Rows[j]["OutDate"])).Days;
                        int iIsHotel = PublicFuction.CNullToInt(memberRegister.Rows[j]["IsHotel"]);
                        int iIsMeal = PublicFuction.CNullToInt(memberRegister.Rows[j]["IsMeal"]);
                        decimal MaterialPrice = 0;
                        // Member types 2 and above pay DiscountPrice and the rest pay Price.
                        // GetMemberTypeName treats 2 to 6 as membership grades. With Price 800 and
                        // DiscountPrice 600, MemberType 3 gives 600 and MemberType 1 gives 800.
                        decimal pPrice = MemberType >= 2 ? dDiscountPrice : dPrice;
                        // The student's IsHotel picks a lodging tier: 1 selects HotelPrice, 2
                        // selects HotelPrice2, and 0 or any other value means no lodging charge.
                        switch (iIsHotel)
                        {
                            case 1:
                                MaterialPrice = dHotelPrice;
                                break;
                            case 2:
                                MaterialPrice = dHotelPrice2;
                                break;
                            default:
                                MaterialPrice = 0;
                                break;
                        }
                        // IsHotelFeeUnion works as a multiplier: 1 keeps the lodging and meal
                        // charges, 0 removes both. A HotelPrice of 300 stays 300 at 1 and becomes
                        // 0 at 0.
                        decimal pHotelPriceSum = MaterialPrice * IsHotelFeeUnion;
                        // A student with any lodging tier pays HotelMealsPrice, and a student
                        // without lodging pays lunchPrice. Both are scaled by the same multiplier.
                        decimal pMealsPriceSum = (iIsHotel > 0 ? dHotelMealsPrice : dlunchPrice) * IsHotelFeeUnion;
                        // Worked total: course 600, lodging 300 and meals 120 give 1020, written
                        // as "1020.00" by the f2 format below.
                        decimal pTotalSum = pPrice + pHotelPriceSum + pMealsPriceSum;
                        if (docBuilder.MoveToBookmark("MaterialPrice" + num)) docBuilder.Write(dMaterialPrice.ToString("f2"));
                        if (docBuilder.MoveToBookmark("PriceSum" + num)) docBuilder.Write(pPrice.ToString("f2"));
                        if (docBuilder.MoveToBookmark("HotelPriceSum" + num)) docBuilder.Write(pHotelPriceSum.ToString("f2"));
                        if (docBuilder.MoveToBookmark("lunchPriceSum" + num)) docBuilder.Write(pMealsPriceSum.ToString("f2"));
                        if (docBuilder.MoveToBookmark("TotalSum" + num)) docBuilder.Write(pTotalSum.ToString("f2"));

                        // An empty QRCodeImageName means this student has no stored image yet. A
                        // stored name is reused so the same file is served on later downloads.
                        string fileName = PublicFuction.CNullToStr(memberRegister.Rows[j]["QRCodeImageName"]);
                        string resourceId = PublicFuction.CNullToStr(memberRegister.Rows[j]["StudentNo"]);
                        string studyId = PublicFuction.CNullToStr(memberRegister.Rows[j]["TrainingStuID"]);
                        // QR content is the student number, company, name, card ID and mobile
                        // joined by '#'. Null database fields turn into empty text in the
                        // concatenation, so for example "S01#Acme##123#" keeps its separators.
                        string content = resourceId + "#" + memberRegister.Rows[j]["WorkCompany"] + "#" + memberRegister.Rows[j]["MemberName"] + "#" + memberRegister.Rows[j]["CardID"] + "#" + memberRegister.Rows[j]["Mobile"];
                        string enContent = Microsoft.JScript.GlobalObject.escape(content);
                        // Images are kept under SelraTra/Training/QCodeImg below the application's
                        // physical root. The directory is created on first use in both branches.
                        string rootPath = Path.Combine(Request.PhysicalApplicationPath, "SelraTra", "Training", "QCodeImg");
                        if (string.IsNullOrEmpty(fileName))
                        {
                            if (!System.IO.Directory.Exists(rootPath))
                            {
                                System.IO.Directory.CreateDirectory(rootPath);
                            }
                            // A new GUID name keeps images of different students from overwriting
                            // each other.
                            fileName = Guid.NewGuid().ToString() + ".jpg";
                            QRCodeLib.QRCodeEncoder qRCodeEncoder = new QRCodeLib.QRCodeEncoder();
                            qRCodeEncoder.EncodeAndSave(content, Path.Combine(rootPath, fileName));
                            // The new name is written back to the student row only after the image
                            // is saved, so later exports take the else branch. A non-numeric
                            // TrainingStuID throws, and the catch block reports it.
                            string strSince = "update Register_TrainingClassStudent set QRCodeImageName='" + fileName + "' where id=" + long.Parse(studyId);
                            if (!string.IsNullOrEmpty(strSince))
                            {
                                DataSource.Execute(strSince, null);
                            }
                        }
                        else
                        {
                            if (!System.IO.Directory.Exists(rootPath))
                            {
                                System.IO.Directory.CreateDirectory(rootPath);
                            }
                            // If the stored file has gone missing, it is regenerated under the
                            // same name from the current row data, so the stored database name
                            // stays valid.
                            if (!System.IO.File.Exists(Path.Combine(rootPath, fileName)))
                            {
                                QRCodeLib.QRCodeEncoder qRCodeEncoder = new QRCodeLib.QRCodeEncoder();
                                qRCodeEncoder.EncodeAndSave(content, Path.Combine(rootPath, fileName));
                            }
                        }
                        // The image goes in at this row's suffixed QRCodeImg bookmark, after the
                        // file is certain to exist on disk.
                        if (docBuilder.MoveToBookmark("QRCodeImg" + num)) docBuilder.InsertImage(Path.Combine(rootPath, fileName));
                    }

                }
                // Save streams the document into the current Response for Word to open. It also
                // runs when no rows were found, and then the client gets the template with its
                // bookmarks left empty.
                doc.Save(outPutDoc, SaveFormat.Doc, SaveType.OpenInWord, this.Response);
            }
            catch (Exception ex)
            {
                // The exception is logged to the database first. Its message is then shown in a
                // script alert, and Response.End stops any further page output.
                new COSystemLib.Log.DBLogger().LogException("导出word异常", ex);
                Response.Write(@"<script type='text/javascript'>alert('" + ex.Message + "')</script>");
                Response.End();
            }
        }

        /// <summary>
        /// A variant of the receipt export that loads a fresh template for each student and saves
        /// inside the loop. It uses unsuffixed bookmarks, takes RegisterID from the class row
        /// instead of the student number, and inserts no QR code.
        /// </summary>
        private void DownByTemplate2(string ID)
        {
            try
            {
                DataTable memberRegister = new MemberRegister().QueryByMemberRegisterID(ID);

                //书签替换
                if (memberRegister != null && memberRegister.Rows.Count > 0)
                {
                    for (int i = 0; i < memberRegister.Rows.Count; i++)
                    {
                        // The template is reloaded on every iteration, so each student's values go
                        // into an unfilled copy.
                        string TemplateDoc = Server.MapPath("../module/武汉市物业服务项目经理培训报名回执表.doc");
                        string outPutDoc = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";

                        Document doc = new Document(TemplateDoc);
                        DocumentBuilder docBuilder = new DocumentBuilder(doc);
                        int MemberType = 0;
                        int IsHotelFeeUnion = 1;
                        decimal dPrice = 0, dDiscountPrice = 0, dHotelPrice = 0, dHotelPrice2 = 0, dlunchPrice = 0, dHotelMealsPrice = 0, dMaterialPrice = 0;
                        DataTable trainingClass = new TrainingClass().QueryNewTrainingClass(" And A.MemberRegisterID=" + long.Parse(ID));
                        if (trainingClass != null && trainingClass.Rows.Count > 0)
                        {
                            MemberType = PublicFuction.CNullToInt(trainingClass.Rows[0]["MemberType"]);
                            IsHotelFeeUnion = PublicFuction.CNullToInt(trainingClass.Rows[0]["IsHotelFeeUnion"]);
                            dPrice = PublicFuction.CNullToDec(trainingClass.Rows[0]["Price"]);
                            dDiscountPrice = PublicFuction.CNullToDec(trainingClass.Rows[0]["DiscountPrice"]);
                            dHotelPrice = PublicFuction.CNullToDec(trainingClass.Rows[0]["HotelPrice"]);
                            dHotelPrice2 = PublicFuction.CNullToDec(trainingClass.Rows[0]["HotelPrice2"]);
                            dlunchPrice = PublicFuction.CNullToDec(trainingClass.Rows[0]["lunchPrice"]);
                            dHotelMealsPrice = PublicFuction.CNullToDec(trainingClass.Rows[0]["HotelMealsPrice"]);
                            if (docBuilder.MoveToBookmark("Title")) docBuilder.Write(PublicFuction.CNullToStr(trainingClass.Rows[0]["TrainingClassName"]));
                            // Here RegisterID is read from the class query, whereas DownByTemplate
                            // writes the student's StudentNo into the same bookmark.
                            if (docBuilder.MoveToBookmark("RegisterID")) docBuilder.Write(PublicFuction.CNullToStr(trainingClass.Rows[0]["RegisterID"]));
                            if (docBuilder.MoveToBookmark("InDate")) docBuilder.Write(PublicFuction.CNullToDate(trainingClass.Rows[0]["InDate"]).ToString("yyyy-MM-dd") + "~" + PublicFuction.CNullToDate(trainingClass.Rows[0]["OutDate"]).ToString("yyyy-MM-dd"));
                            if (docBuilder.MoveToBookmark("StudyPlace")) docBuilder.Write("地址:" + PublicFuction.CNullToStr(trainingClass.Rows[0]["StudyPlace"]) + ";联系:" + PublicFuction.CNullToStr(trainingClass.Rows[0]["StudyLink"]));
                            if (docBuilder.MoveToBookmark("CreateDate")) docBuilder.Write(DateTime.Now.ToString("yyyy年MM月dd日"));
                        }
                        if (docBuilder.MoveToBookmark("WorkCompany")) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[i]["WorkCompany"]));
                        if (docBuilder.MoveToBookmark("MemberName")) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[i]["MemberName"]));
                        if (docBuilder.MoveToBookmark("Sex")) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[i]["Sex"]));
                        if (docBuilder.MoveToBookmark("CardID")) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[i]["CardID"]));
                        if (docBuilder.MoveToBookmark("JobTitleName")) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[i]["JobTitleName"]));
                        if (docBuilder.MoveToBookmark("Mobile")) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[i]["Mobile"]));
                        if (docBuilder.MoveToBookmark("Phone")) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[i]["Phone"]));
                        if (docBuilder.MoveToBookmark("Email")) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[i]["Email"]));
                        if (docBuilder.MoveToBookmark("District")) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[i]["District"]));
                        if (docBuilder.MoveToBookmark("OfficeProjectName")) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[i]["OfficeProjectName"]));
                        if (docBuilder.MoveToBookmark("OfficeProjectAddress")) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[i]["OfficeProjectAddress"]));

                        int tDays = PublicFuction.CNullToDate(memberRegister.Rows[i]["InDate"]).Subtract(PublicFuction.CNullToDate(memberRegister.Rows[i]["OutDate"])).Days;
                        int iIsHotel = PublicFuction.CNullToInt(memberRegister.Rows[i]["IsHotel"]);
                        int iIsMeal = PublicFuction.CNullToInt(memberRegister.Rows[i]["IsMeal"]);
                        decimal MaterialPrice = 0;
                        decimal pPrice = MemberType >= 2 ? dDiscountPrice : dPrice;
                        switch (iIsHotel)
                        {
                            case 1:
                                MaterialPrice = dHotelPrice;
                                break;
                            case 2:
                                MaterialPrice = dHotelPrice2;
                                break;
                            default:
                                MaterialPrice = 0;
                                break;
                        }
                        // The price rules match DownByTemplate: the member discount, lodging tier
                        // by IsHotel, and meals chosen by lodging, all scaled by IsHotelFeeUnion.
                        decimal pHotelPriceSum = MaterialPrice * IsHotelFeeUnion;
                        decimal pMealsPriceSum = (iIsHotel > 0 ? dHotelMealsPrice : dlunchPrice) * IsHotelFeeUnion;
                        decimal pTotalSum = pPrice + pHotelPriceSum + pMealsPriceSum;
                        if (docBuilder.MoveToBookmark("MaterialPrice")) docBuilder.Write(dMaterialPrice.ToString("f2"));
                        if (docBuilder.MoveToBookmark("PriceSum")) docBuilder.Write(pPrice.ToString("f2"));
                        if (docBuilder.MoveToBookmark("HotelPriceSum")) docBuilder.Write(pHotelPriceSum.ToString("f2"));
                        if (docBuilder.MoveToBookmark("lunchPriceSum")) docBuilder.Write(pMealsPriceSum.ToString("f2"));
                        if (docBuilder.MoveToBookmark("TotalSum")) docBuilder.Write(pTotalSum.ToString("f2"));

                        // Each iteration saves its own document into the same Response.
                        doc.Save(outPutDoc, SaveFormat.Doc, SaveType.OpenInWord, this.Response);
                    }
                }

            }
            catch (Exception ex)
            {
                new COSystemLib.Log.DBLogger().LogException("导出word异常", ex);
                Response.Write(@"<script type='text/javascript'>alert('" + ex.Message + "')</script>");
                Response.End();
            }
        }
        /// <summary>
        /// 导出代开增值税专用发票缴纳税款申报单
        /// </summary>
        /// <param name="ID"></param>
        private void DownTaxTemplate(string ID)
        {
            try
            {
                // The tax form template is also resolved relative to this page. It must contain a
                // first table with at least five rows and seven cells in its fourth row, because
                // the code addresses those cells directly.
                string TemplateDoc = Server.MapPath("../module/代开增值税专用发票缴纳税款申报单.doc");
                string outPutDoc = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";

                Document doc = new Document(TemplateDoc);
                DocumentBuilder docBuilder = new DocumentBuilder(doc);
                DataTable memberRegister = new MemberRegister().QueryByMemberRegisterID(ID);
                // The widths of the template's item columns are collected here, so the HTML rows
                // inserted later line up with the printed header.
                List<double> widths = new List<double>();
                //获得单元格尺寸
                for (int i = 0; i < 7; i++)
                {
                    // MoveToCell takes table index 0, row index 3 (the fourth row), column i and
                    // character 0. A template with fewer cells makes this throw, and the catch
                    // block reports it.
                    docBuilder.MoveToCell(0, 3, i, 0);
                    double width = docBuilder.CellFormat.Width;
                    widths.Add(width);
                }

                //书签替换
                if (memberRegister != null && memberRegister.Rows.Count > 0)
                {
                    // Company details for the invoice come from the first registration row only.
                    // The rows are assumed to share one company.
                    if (docBuilder.MoveToBookmark("WorkCompany")) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[0]["WorkCompany"]));
                    if (docBuilder.MoveToBookmark("TaxRegistNo")) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[0]["TaxRegistNo"]));
                    if (docBuilder.MoveToBookmark("EntPhone")) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[0]["EntPhone"]));
                    if (docBuilder.MoveToBookmark("TaxRegistBankAccount")) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[0]["TaxRegistBankAccount"]));
                    if (docBuilder.MoveToBookmark("TaxRegistBank")) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[0]["TaxRegistBank"]));
                    if (docBuilder.MoveToBookmark("EntAddress")) docBuilder.Write(PublicFuction.CNullToStr(memberRegister.Rows[0]["EntAddress"]));

                    int GoodNumSum = 0;
                    decimal GoodFeeSum = 0, GoodTaxSum = 0, FeeSum = 0;
                    // The cursor moves to the first cell of the fifth row, where the generated
                    // HTML table is inserted. Zero padding lets that table fill the cell edge to
                    // edge.
                    docBuilder.MoveToCell(0, 4, 0, 0);
                    docBuilder.CellFormat.BottomPadding = 0;
                    docBuilder.CellFormat.TopPadding = 0;
                    docBuilder.CellFormat.LeftPadding = 0;
                    docBuilder.CellFormat.RightPadding = 0;
                    StringBuilder table = new StringBuilder();
                    // The outer table has a fixed width of 942 and no borders of its own. Each
                    // cell draws its borders through the styles built in GetList.
                    table.Append("<table class=MsoNormalTable border=0 cellspacing=0 cellpadding=0 align=left   width=942 style='border-collapse:collapse;border:none;'>");
                    for (int i = 0; i < memberRegister.Rows.Count; i++)
                    {
                        // The row index is passed as rowOrder, so only the first generated row
                        // (index 0) loses its top border. That stops it from doubling the border
                        // of the template row above.
                        int sort = i;
                        // Each price is split into a 97% net amount and a 3% tax amount. A price
                        // of 1000 gives 970.00 and 30.00. FeeSum adds the unsplit prices, and
                        // GoodNumSum counts one item per row.
                        decimal price = PublicFuction.CNullToDec(memberRegister.Rows[i]["Price"]) * 0.97M;
                        decimal price1 = PublicFuction.CNullToDec(memberRegister.Rows[i]["Price"]) * 0.03M;
                        FeeSum = FeeSum + PublicFuction.CNullToDec(memberRegister.Rows[i]["Price"]);
                        GoodFeeSum = GoodFeeSum + price;
                        GoodTaxSum = GoodTaxSum + price1;
                        GoodNumSum++;

                        table.Append("<tr>");
                        table.Append(GetList(widths[0], "培训报名费", sort, 0));
                        table.Append(GetList(widths[1], "元", sort, 0));
                        // Every row is one unit of the registration fee. The unit column holds the
                        // currency unit text and the rate column states the fixed 3%.
                        table.Append(GetList(widths[2], "1", sort, 0));
                        // The unit price column shows the stored value as text without f2
                        // formatting, while the split amounts beside it are formatted to two
                        // decimals.
                        table.Append(GetList(widths[3], PublicFuction.CNullToStr(memberRegister.Rows[i]["Price"]), sort, 0));
                        table.Append(GetList(widths[4], price.ToString("f2"), sort, 0));
                        table.Append(GetList(widths[5], "3%", sort, 0));
                        // cellOrder 1 marks the last column, so its right border is dropped
                        // against the template's outer frame.
                        table.Append(GetList(widths[6], price1.ToString("f2"), sort, 1));
                        table.Append("</tr>");
                    }
                    // This loop runs exactly once and appends a single empty row. Its rowOrder of
                    // -1 removes the bottom border.
                    for (int i = 0; i < 1; i++)
                    {
                        int sort = -1;
                        table.Append("<tr>");
                        table.Append(GetList(widths[0], "", sort, 0));
                        table.Append(GetList(widths[1], "", sort, 0));
                        table.Append(GetList(widths[2], "", sort, 0));
                        table.Append(GetList(widths[3], "", sort, 0));
                        table.Append(GetList(widths[4], "", sort, 0));
                        table.Append(GetList(widths[5], "", sort, 0));
                        table.Append(GetList(widths[6], "", sort, 1));
                        table.Append("</tr>");
                    }
                    table.Append("</table>");
                    // The HTML is converted into a real Word table at the cursor, inside the cell
                    // chosen above.
                    docBuilder.InsertHtml(table.ToString());
                    if (docBuilder.MoveToBookmark("GoodNumSum")) docBuilder.Write(GoodNumSum.ToString());
                    if (docBuilder.MoveToBookmark("GoodFeeSum")) docBuilder.Write(GoodFeeSum.ToString("f2"));
                    if (docBuilder.MoveToBookmark("GoodTaxSum")) docBuilder.Write(GoodTaxSum.ToString("f2"));
                    if (docBuilder.MoveToBookmark("FeeSum")) docBuilder.Write(FeeSum.ToString("f2"));
                    // Both the figure and the capital-numeral total come from FeeSum, the gross
                    // amount before the 97/3 split. The capital form gets the Chinese character
                    // for "exact" appended.
                    if (docBuilder.MoveToBookmark("GoodTaxLow")) docBuilder.Write(FeeSum.ToString("f2"));
                    if (docBuilder.MoveToBookmark("GoodTaxUpp")) docBuilder.Write(ToChinaMoney(FeeSum) + "整");
                }
                // Save runs even when the query returned no rows, and then the client gets the
                // unfilled form.
                doc.Save(outPutDoc, SaveFormat.Doc, SaveType.OpenInWord, this.Response);
            }
            catch (Exception ex)
            {
                new COSystemLib.Log.DBLogger().LogException("导出word异常", ex);
                Response.Write(@"<script type='text/javascript'>alert('" + ex.Message + "')</script>");
                Response.End();
            }
        }
        /// <summary>
        /// Builds one HTML td for the tax table. Every cell has a 1pt solid black border with the
        /// left side removed, 5.4pt side padding and 12pt FangSong_GB2312 text. rowOrder 0 removes
        /// the top border, -1 removes the bottom, and cellOrder 1 removes the right. For example,
        /// GetList(80, "1", 0, 1) ends its style with
        /// "border-left:none;border-top:none;border-right:none;".
        /// </summary>
        public string GetList(double width, string value, int rowOrder, int cellOrder)
        {
            string celStr = "";
            if (rowOrder == 0)
                celStr += "border-top:none;";
            else if (rowOrder == -1)
                celStr += "border-bottom:none;";
            if (cellOrder == 1)
                celStr += "border-right:none;";
            string tdStr = string.Format(@"<td height=20.35  width={0} style='border:solid black 1.0pt;padding:0cm 5.4pt 0cm 5.4pt;border-left:none;{2}'>
                                                      <p class=MsoNormal align=center style='text-align:center'><span style='font-size:12.0pt;font-family:仿宋_GB2312'>{1}</span></p>
                                                     </td>", width, value, celStr);
            return tdStr.ToString();
        }
        /// <summary>
        /// Inserts one cell at the builder's cursor, gives it single black borders with a
        /// zero-width left border, sets the width, and centres the content vertically and
        /// horizontally. It then writes the value into the cell.
        /// </summary>
        public void CreateColumn(DocumentBuilder builder, double width, string value)
        {
            builder.InsertCell();
            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
            builder.CellFormat.Borders.Color = Color.Black;
            builder.CellFormat.Borders.Left.LineWidth = 0;
            builder.CellFormat.Width = width;
            builder.CellFormat.VerticalAlignment = Aspose.Words.Tables.CellVerticalAlignment.Center;
            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
            builder.Write(value);
        }
        /// <summary>
        /// 得到公司名称
        /// </summary>
        /// <param name="statusID"></param>
        /// <returns></returns>
        public string GetCompanyName(string statusID)
        {
            // When no company is found, the label meaning "company name (seal):" is returned
            // followed by three HTML non-breaking spaces, leaving a blank to fill in.
            string Value = @"企业名称（盖章）：&nbsp;&nbsp;&nbsp;";
            DataTable dtCompany = developBll.GetByResourceId(statusID);
            if (dtCompany != null && dtCompany.Rows.Count > 0)
            {
                // Only the first matching row is used. ToString on its CompanyName gives empty
                // text when the field is null in the database.
                Value = "企业名称（盖章）：" + dtCompany.Rows[0]["CompanyName"].ToString();
            }
            return Value;
        }
        /// <summary>
        /// 得单位类型
        /// </summary>
        /// <param name="memberType"></param>
        /// <returns></returns>
        public string GetMemberTypeName(object memberType)
        {
            // Codes 1 to 6 map to the membership grades, from non-member up to standing council
            // member. Null or any other code falls back to the non-member label.
            if (memberType != null)
            {
                switch (memberType.ToString())
                {//单位会员资格类型
                    case "1":
                        return "非会员单位";
                    case "2":
                        return "会员单位";
                    case "3":
                        return "副会长单位";
                    case "4":
                        return "副秘书长单位";
                    case "5":
                        return "理事单位";
                    case "6":
                        return "常务理事单位";
                    default:
                        return "非会员单位";
                }
            }
            return "非会员单位";
        }
        /// <summary>
        /// 得到企业资质
        /// </summary>
        /// <param name="Type"></param>
        /// <returns></returns>
        public string GetConstructionQualityName(object Type)
        {
            // Codes 1, 2 and 3 map to the first, second and third qualification grades. Null or
            // any other code gives "other".
            if (Type != null)
            {
                switch (Type.ToString())
                {//企业资质
                    case "1":
                        return "一级";
                    case "2":
                        return "二级";
                    case "3":
                        return "三级";
                    default:
                        return "其他";
                }
            }
            return "其他";
        }
        /// <summary>
        /// Only the code "1" yields the word for "yes". Null and every other value yield "no".
        /// </summary>
        public string GetCompanyRangeName(object Type)
        {
            if (Type != null)
            {
                switch (Type.ToString())
                {
                    case "1":
                        return "是";

                    default:
                        return "否";

                }
            }
            return "否";
        }
        /// <summary>
        /// Code 1 means subordinate and code 2 means cooperation. Null or any other code is
        /// reported as having no relation.
        /// </summary>
        public string GetRelationName(object Type)
        {
            if (Type != null)
            {
                switch (Type.ToString())
                {
                    case "1":
                        return "隶属";
                    case "2":
                        return "合作";

                    default:
                        return "无关系";

                }
            }
            return "无关系";

        }
        /// <summary>
        /// Spells a numeric string digit by digit in Chinese characters, maps '.' to the character
        /// for "point", and copies every other character unchanged. For example, "12.5" becomes
        /// "一二点五". No place values such as tens are inserted.
        /// </summary>
        protected string ToChinaDate(string date)
        {
            string[] nums = { "Ｏ", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
            StringBuilder sbResult = new StringBuilder();
            foreach (var c in date)
            {
                if (char.IsNumber(c))//判断字符是不是数字
                {
                    sbResult.Append(nums[Convert.ToInt32(c.ToString())]);
                }
                else if (c == '.')
                {
                    sbResult.Append("点");
                }
                else
                {
                    sbResult.Append(c);
                }
            }
            return sbResult.ToString();
        }
        /// <summary>
        /// Converts an amount to Chinese capital numerals by pairing each digit of the amount in
        /// cents with a unit character taken from the right end of the grid. For example, 1020.50
        /// gives "102050", the grid tail "仟佰拾元角分", and the result "壹仟贰拾元伍角". A zero amount gives an
        /// empty string.
        /// </summary>
        protected string ToChinaMoney(decimal money)
        {
            string Result = "";
            string strGrid = "";
            String grid = "仟佰拾亿仟佰拾万仟佰拾元角分";
            // The amount is scaled to whole cents and rounded by the f0 format, so any third
            // decimal place is absorbed before the digits are read.
            strGrid = (money * 100).ToString("f0");
            // The grid is trimmed so its last character (fen) lines up with the last digit. An
            // amount of 10^13 or more has more digits than the grid, and Substring then throws.
            grid = grid.Substring(grid.Length - strGrid.Length); //"元角分"倒进
            int i = 0;
            for (; i < strGrid.Length; i++)
            {
                int p = PublicFuction.CNullToInt(strGrid.Substring(i, 1));
                string t = grid.Substring(i, 1);
                String d = "零壹贰叁肆伍陆柒捌玖".Substring(p, 1); //字符串 从给位起 取一个子符
                if (d != "零") Result += d + t;
                else
                {
                    // Zero digits are dropped. Their unit is kept only for yuan, yi, and wan when
                    // wan does not follow yi directly. This keeps 10000 as "壹万元" rather than
                    // emitting a unit after every zero.
                    if (d == "零" && (t == "元" || t == "亿" || (t == "万" && !Result.EndsWith("亿")))) Result += t;
                }
            }
            return Result;
        }
        /// <summary>
        /// 简单类型转换，数字转汉字
        /// </summary>
        public class DateTimeEx
        {
            /// <summary>
            /// Indexed by digit value, so chinese[7] is the character for seven and index 0 is the
            /// circle zero.
            /// </summary>
            private string[] chinese = { "〇", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
            /// <summary>
            /// This is the tens character, placed between the tens digit and the units digit in
            /// two-digit numbers.
            /// </summary>
            private string seperator = "十";
            private string[] ydm = { "年", "月", "日" };

            public DateTimeEx()
            {

            }

            /// <summary>
            /// Builds the date in Chinese characters. A four-digit year is spelled digit by digit
            /// through Num2Char, and the month and day use the tens form for two-digit values, so
            /// month 12 becomes "十二" and day 7 becomes "七".
            /// </summary>
            public string Format(DateTime date)
            {
                string str = string.Empty;
                string year, month, day;
                bool byear = false;
                year = date.Year.ToString();
                month = date.Month.ToString();
                day = date.Day.ToString();
                str = Num2Chinese(year);
                str += "年" + Num2Chinese(month);
                str += "月" + Num2Chinese(day) + "日";
                return str;
            }

            /// <summary>
            /// Only two-digit strings get the tens form. A leading '1' omits its digit, so 10 gives
            /// "十" and 15 gives "十五". Other tens keep it, so 20 gives "二十" and 31 gives "三十一". Any
            /// other length is spelled digit by digit.
            /// </summary>
            private string Num2Chinese(string s)
            {
                if (s.Length == 2)
                {
                    if (s[0].Equals('1'))
                    {
                        if (s[1].Equals('0'))
                        {
                            return seperator;
                        }

                        return seperator + chinese[int.Parse(s[1].ToString())];
                    }
                    else
                    {
                        if (s[1].Equals('0'))
                        {
                            return chinese[int.Parse(s[0].ToString())] + seperator;
                        }
                        return chinese[int.Parse(s[0].ToString())] +
                            seperator + chinese[int.Parse(s[1].ToString())];
                    }
                }

                return Num2Char(s);
            }
            /// <summary>
            /// Each character is parsed as one digit and mapped through the chinese array. A
            /// non-digit character makes int.Parse throw.
            /// </summary>
            private string Num2Char(string s)
            {
                int count = s.Length;
                string str = string.Empty;
                for (int i = 0; i < count; i++)
                {

                    str += chinese[int.Parse(s[i].ToString())];

                }
                return str;
            }
        }

    }
}
