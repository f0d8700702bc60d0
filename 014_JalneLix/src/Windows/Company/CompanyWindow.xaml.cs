/*
 * Runs a WPF dialog that creates a new company account or edits an existing one. The constructor
 * stores the mode and the caller's company, and Init binds a working copy to the form. In Add mode
 * the copy is a fresh object; in Edit mode it is a clone, so the caller's object changes only
 * after the server accepts an edit. Confirm first runs CheckInput, which does local checks plus
 * server lookups for duplicate names, then calls Save or Update. Each asks for confirmation,
 * uploads changed logos and sends the add or edit call inside a ProgressBox callback, and sets
 * DialogResult to true on success. Logo buttons in a grid route through Grid_Click, which either
 * picks a file of at most 1024 KB or clears a logo.
 */
using FenroRen.User.jsObj;
using SolteVan.Ctrl;
using SolteVan.Windows;
using GARNOVIA.Common;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using TelsaFen.Common;
using TELSAFEN.JSONRPC;
using FenroRen.Files;
using FenroRen.User.Mananger;
using IsFitDomain.Common;
using IsFitDomain.Const;

namespace JalneLix.Windows.Company
{
    /// <summary>
    /// CompanyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CompanyWindow : IsFitWindow
    {     
        /// <summary>
        /// Set by the constructor; it selects the Add or Edit branch in Init, Confirm, CheckInput
        /// and IsCompanyNameExist.
        /// </summary>
        private EnumDef.Mode mode = EnumDef.Mode.Add;

        /// <summary>
        /// Working copy bound as DataContext; form edits, chosen logo paths and upload results all
        /// land here and are sent to the server.
        /// </summary>
        private JsCompanyInfo currentCompany = null;
        /// <summary>
        /// In Edit mode this is the caller's object, updated only by UpdateLocalData after a
        /// successful edit. In Add mode Init replaces it with an empty object. UploadFile uses it
        /// as the baseline for spotting changed logo paths.
        /// </summary>
        private JsCompanyInfo tempCompany = null;

        public CompanyWindow(EnumDef.Mode mode, JsCompanyInfo company)
        {
            InitializeComponent();

            this.mode = mode;

            // Mode must be assigned before Init runs, because Init branches on it.
            tempCompany = company;
                    
            // Called after InitializeComponent because Init sets visibility on named controls.
            Init();
        }

        private void Init()
        {
            if (mode == EnumDef.Mode.Add)
            {
                this.Title = IsFitLanguageService.GetString("LNG_CustomKey2434");
                // Gives UploadFile a default baseline, so any logo path chosen in Add mode counts
                // as changed.
                tempCompany = new JsCompanyInfo();
                // The name starts as an empty string because CheckInput calls name.Trim(), which
                // would throw on null.
                currentCompany = new JsCompanyInfo(){name=string.Empty};
            }
            else
            {
                this.Title = IsFitLanguageService.GetString("LNG_CustomKey2435");
                // Cloning keeps the caller's object untouched if the dialog is cancelled or the
                // server rejects the edit.
                currentCompany = SerializableObject.Clone<JsCompanyInfo>(tempCompany);

                // User name and password are only entered when creating, and CheckInput skips
                // those checks in Edit mode.
                tbkPassword.Visibility = Visibility.Collapsed;
                tbkUserName.Visibility = Visibility.Collapsed;
                tbkUserNameTip.Visibility = Visibility.Collapsed;
                txtUserName.Visibility = Visibility.Collapsed;
                txtPassword.Visibility = Visibility.Collapsed;
                tbkPasswordTip.Visibility = Visibility.Collapsed;
            }

            // Focus is deferred to Loaded because WPF elements cannot take keyboard focus before
            // the window is shown.
            Loaded += (sender, e) =>
            {
                txtCompanyName.Focus();
            };

            // Set last, after Init has chosen which object the bindings edit.
            this.DataContext = currentCompany;
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Validation may make server queries for duplicate names before the confirmation box
            // appears.
            if (!CheckInput())
            {
                return;
            }

            if (mode == EnumDef.Mode.Add)
            {
                Save();
            }
            else
            {
                Update();
            }
        }
        /// <summary>
        /// Handles clicks bubbling up from the logo buttons and routes them by Tag. A tag
        /// containing "Delete" clears a logo; any other tag opens the file picker. Clicks whose
        /// source is not a Button, or whose Tag is null, are ignored.
        /// </summary>
        private void Grid_Click(object sender, RoutedEventArgs e)
        {
            Button button = e.OriginalSource as Button;

            if (button != null && button.Tag != null)
            {
                string tag = button.Tag.ToString();

                if (!tag.Contains("Delete"))
                {
                    SelectLogoFile(tag);
                }
                else
                {
                    DeleteLogo(tag);
                }

            }
        }

        private void cmbMapType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 hides the offline map address field; any other index shows it.
            if (cmbMapType.SelectedIndex == 0)
            {
                tbkOfflineMapAddr.Visibility=Visibility.Collapsed;
                txtOfflineMapAddr.Visibility = Visibility.Collapsed;
            }
            else
            {
                tbkOfflineMapAddr.Visibility = Visibility.Visible;
                txtOfflineMapAddr.Visibility = Visibility.Visible;
            }
        }

        #region 上传文件


        /// <summary>
        /// Stores only the local path; the upload happens later, in UploadFile during Save or
        /// Update. Tags other than "Company" and "Window" pick a file but store nothing.
        /// </summary>
        private void SelectLogoFile(string tag)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = ".png";
            dialog.Filter = IsFitLanguageService.GetString("LNG_CustomKey2436");
            if (dialog.ShowDialog() == true)
            {
                var filename = dialog.FileName;
                int fileSize = GetFileSize(filename);
                // GetFileSize returns rounded kilobytes. For example, 1,049,000 bytes gives
                // 1024.4, which rounds to 1024 and passes. A file of 1,049,200 bytes gives 1024.6,
                // which rounds to 1025 and is rejected.
                if (fileSize > 1024)
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2437"));
                    return;
                }
                switch (tag)
                {
                    case "Company":
                        currentCompany.companyLogoUrl = filename;
                        break;
                    case "Window":
                        currentCompany.winLogoUrl = filename;
                        break;
                }
            }
        }

        private void DeleteLogo(string tag)
        {
            if (tag.Contains("Company"))
            {
                // The logo is set to "-" and the path cleared. In UploadFile the empty path
                // differs from the baseline, but File.Exists("") is false, so no upload runs and
                // "-" is what gets sent.
                currentCompany.companyLogo = "-";
                currentCompany.companyLogoUrl = string.Empty;
            }
            else
            {
                currentCompany.winLogo = "-";
                currentCompany.winLogoUrl = string.Empty;
            }
        }

        /// <summary>
        /// Add flow: confirm, upload logos, call AddCompany, then close the dialog only if the call
        /// returned no error.
        /// </summary>
        private void Save()
        {
            if (MsgBox.Question(IsFitLanguageService.GetString("LNG_CustomKey2438")) == MessageBoxResult.Yes)
            {
                ProgressInfo info = new ProgressInfo
                {
                    Message = IsFitLanguageService.GetString("LNG_CustomKey2439"),
                };

                bool bResult = false;
                // The password is read straight from the password box before the add call.
                currentCompany.password = txtPassword.Password;
                // Logos upload before AddCompany so that companyLogo and winLogo already hold the
                // values returned by the upload.
                ProgressBox.Show(info, (progressInfo) =>
                {
                    //上传图片
                    UploadFile(progressInfo);

                    progressInfo.Message = IsFitLanguageService.GetString("LNG_CustomKey2440");
                    Thread.Sleep(100);
                    // A null SendError means success; otherwise its message is appended to the
                    // localized error text.
                    SendError sendError = UserInfoManager.Instance.AddCompany(currentCompany);
                    Thread.Sleep(100);
                    if (sendError != null)
                    {
                        MsgBox.Error(string.Format("{0}", 
                            IsFitLanguageService.GetString("LNG_CustomKey2441")) + sendError.ErrMessage);
                    }
                    else
                    {
                        bResult = true;
                    }
                });

                // bResult is set inside the callback and read after Show returns. On failure the
                // dialog stays open so the user can correct the input.
                if (bResult)
                {
                    this.DialogResult = true;
                }
            }
        }

        /// <summary>
        /// Same flow as Save, but it calls EditCompany and, on success, syncs the caller's object.
        /// </summary>
        private void Update()
        {
            if (MsgBox.Question(IsFitLanguageService.GetString("LNG_CustomKey2442")) == MessageBoxResult.Yes)
            {
                ProgressInfo info = new ProgressInfo
                {
                    Message = IsFitLanguageService.GetString("LNG_CustomKey2439"),
                };   

                bool bResult = false;                
                ProgressBox.Show(info, (progressInfo) =>
                {
                    //上传图片
                    UploadFile(progressInfo);

                    progressInfo.Message = IsFitLanguageService.GetString("LNG_CustomKey2440");
                    Thread.Sleep(100);
                    SendError sendError = UserInfoManager.Instance.EditCompany(currentCompany);
                    Thread.Sleep(100);
                    if (sendError != null)
                    {
                        MsgBox.Error(string.Format("{0}", IsFitLanguageService.GetString("LNG_CustomKey2443")) + sendError.ErrMessage);
                    }
                    else
                    {
                        //修改当前登录账户
                        if (UserInfoManager.Instance.LoginUserCompany != null && currentCompany.id == UserInfoManager.Instance.LoginUserCompany.id)
                        {
                            // When the edited company is the logged-in user's company, the cached
                            // LoginUserCompany is cleared because it no longer matches the server.
                            UserInfoManager.Instance.LoginUserCompany = null;
                        }
                                                
                        bResult = true;                        
                    }
                });
              
                if (bResult)
                {                   
                    // Copies the edits back into the caller's object only after the server has
                    // accepted them.
                    UpdateLocalData();

                    this.DialogResult = true;
                }
            }
        }

        /// <summary>
        /// Copies only the listed fields. id, userName, password, companyLogoUrl and winLogoUrl in
        /// the caller's object keep their old values.
        /// </summary>
        private void UpdateLocalData()
        {           
            tempCompany.address = currentCompany.address;
            tempCompany.name = currentCompany.name;
            tempCompany.contactPerson = currentCompany.contactPerson;
            tempCompany.email = currentCompany.email;
            tempCompany.phone = currentCompany.phone;
            tempCompany.pId = currentCompany.pId;
            tempCompany.remark = currentCompany.remark;
            tempCompany.shortName = currentCompany.shortName;
            tempCompany.systemName = currentCompany.systemName;
            tempCompany.winLogo = currentCompany.winLogo;
            tempCompany.companyLogo = currentCompany.companyLogo;
            tempCompany.systemVer = currentCompany.systemVer;
            tempCompany.mapType = currentCompany.mapType;
            tempCompany.offlineMapAddr = currentCompany.offlineMapAddr;
            tempCompany.webUrl = currentCompany.webUrl;
        }

        /// <summary>
        /// A logo is uploaded only when its path differs from the baseline, does not start with
        /// "http" and exists as a local file. The value returned by FilesManager replaces
        /// companyLogo or winLogo.
        /// </summary>
        private void UploadFile(ProgressInfo pInfo)
        {
            string remoteDir = @"images\logo";
            string result;
            if (tempCompany.companyLogoUrl != currentCompany.companyLogoUrl && !currentCompany.companyLogoUrl.StartsWith("http"))
            {
                if (File.Exists(currentCompany.companyLogoUrl))
                {
                    pInfo.Message = IsFitLanguageService.GetString("LNG_CustomKey2444");
                    result = FilesManager.Instance.UploadFile(currentCompany.companyLogoUrl, remoteDir);
                    currentCompany.companyLogo = result;
                    Thread.Sleep(100);
                }
            }

            if (tempCompany.winLogoUrl != currentCompany.winLogoUrl && !currentCompany.winLogoUrl.StartsWith("http"))
            {
                if (File.Exists(currentCompany.winLogoUrl))
                {
                    pInfo.Message = IsFitLanguageService.GetString("LNG_CustomKey2445");
                    result = FilesManager.Instance.UploadFile(currentCompany.winLogoUrl, remoteDir);
                    currentCompany.winLogo = result;
                    Thread.Sleep(100);
                }
            }
        }


        /// <summary>
        /// Checks run in a fixed order, and the first failure shows a tip and returns false. In Add
        /// mode, success also sets pId as a side effect.
        /// </summary>
        private bool CheckInput()
        {
            // Copied here as well so the password check below sees the current box contents.
            currentCompany.password = txtPassword.Password;

            // Trim makes a name of only spaces count as empty.
            if (string.IsNullOrEmpty(currentCompany.name.Trim()))
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2446"));
                return false;
            }
            if (string.IsNullOrWhiteSpace(currentCompany.contactPerson))
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2447"));
                return false;
            }

            if (mode == EnumDef.Mode.Add)
            {
                if (string.IsNullOrWhiteSpace(currentCompany.userName))
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2448"));
                    return false;
                }

                if (string.IsNullOrWhiteSpace(currentCompany.password))
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2449"));
                    return false;
                }
            }
            if (string.IsNullOrWhiteSpace(currentCompany.phone))
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2450"));
                return false;
            }
            // The phone passes if either IsPhone or IsTelephone accepts it.
            if (!CommonFunction.IsPhone(currentCompany.phone) && !CommonFunction.IsTelephone(currentCompany.phone))
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2451"));
                return false;
            }
            //邮箱可以为空
            if(!string.IsNullOrWhiteSpace(currentCompany.email))
            {
                if (!CommonFunction.IsEmail(currentCompany.email))
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2453"));
                    return false;
                }
            }
            // Optional fields are format-checked only when they are non-blank.
            if (!string.IsNullOrWhiteSpace(currentCompany.offlineMapAddr))
            {
                if (!CommonFunction.IsUrl(currentCompany.offlineMapAddr))
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2454"));
                    return false;
                }
            }
            if (!string.IsNullOrWhiteSpace(currentCompany.webUrl))
            {
                if (!CommonFunction.IsUrl(currentCompany.webUrl))
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2455"));
                    return false;
                }
            }

            //公司名称不能重复
            if (IsCompanyNameExist())
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2456"));
                return false;
            }

            // This check runs in both modes, using whatever userName currentCompany holds.
            JsUserInfomation userInfo = new JsUserInfomation()
            {
                userName = currentCompany.userName
            };

            if (UserInfoManager.Instance.IsUserNameExist(userInfo))
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2457"));
                return false;
            }

            if (mode == EnumDef.Mode.Add)
            {
                // A new company gets the logged-in user's company as its parent.
                currentCompany.pId = UserInfoManager.Instance.LoginUserDetail.companyId;
            }
            return true;

        }

        /// <summary>
        /// Returns 0 for a missing file, so the size check passes it.
        /// </summary>
        private int GetFileSize(string fileName)
        {
            if (File.Exists(fileName))
            {
                FileInfo fileInfo = new FileInfo(fileName);
                return (int)Math.Round(fileInfo.Length / 1024.0);
            }
            return 0;
        }

        /// <summary>
        ///检测公司名称是否存在
        /// </summary>
        /// <returns></returns>
        private bool IsCompanyNameExist()
        {
            //获取集团账号信息
            JsCompanyCondition jCompanyCondition = new JsCompanyCondition();
            jCompanyCondition.CompanyName = currentCompany.name;
            // The server query filters by name, and the loop below then requires an exact match.
            RequestResult ret = UserInfoManager.Instance.QueryCompanies(jCompanyCondition);
            // A query error, or a result that is not a company page, counts as no duplicate.
            if (ret.Error == null)
            {
                PageQueryResult<JsCompanyInfo> queryResult = ret.Result as PageQueryResult<JsCompanyInfo>;
                if (queryResult != null)
                {
                    List<JsCompanyInfo> companyList = queryResult.data;

                    foreach (var company in companyList)
                    {
                        // Uses exact, case-sensitive equality. In Edit mode a match with the
                        // company's own id is ignored, so keeping the same name is allowed.
                        if (company.name == currentCompany.name)
                        {
                            if (mode == EnumDef.Mode.Add)
                            {
                                return true;
                            }
                            else
                            {
                                if (currentCompany.id != company.id)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                return false;
            }
            return false;
        }
        #endregion
    }
}
