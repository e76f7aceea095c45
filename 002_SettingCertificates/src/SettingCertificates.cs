/*
 * Hosts a NUI widget application that lets the user browse the device's certificates through three
 * page levels: a menu, a list of certificate titles, and a details page for one certificate.
 * Program maps the widget type to its widget id and runs the application. When the widget is
 * created, it reads the root CA and user certificate lists once through Interop.CertSvc into two
 * fields, then pushes the menu page onto the window's default navigator. Click handlers read those
 * fields when clicked and push newly built pages. The detail page calls GetMetadata on the chosen
 * entry before it reads any of its values.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;

using Tizen.Applications;
using Tizen;

namespace SettingCertificates
{
    /// <summary>
    /// Application entry type: it owns the key handler that ends the whole application and hands
    /// the widget map to NUIWidgetApplication.
    /// </summary>
    public class Program : NUIWidgetApplication
    {
        /// <summary>
        /// The dictionary maps each widget class to the widget id string under which the platform
        /// creates it; it is passed straight to the base class.
        /// </summary>
        public Program(Dictionary<Type, string> widgetSet) : base(widgetSet){}
        internal static readonly string LogTag = "SettingMain.Program";
        /// <summary>
        /// base.OnCreate runs first, then the key handler is attached to Window.Instance, so keys
        /// on that window can end the app.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            Tizen.Log.Debug(LogTag, "OnCreate SettingMain");
            Window.Instance.KeyEvent += OnKeyEvent;
        }
        /// <summary>
        /// Handles key presses on Window.Instance: only key-down events with the back key name or
        /// Escape call Exit. The release of the same key is ignored, so one press leads to one Exit
        /// call.
        /// </summary>
        public void OnKeyEvent(object sender, Window.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Escape")
                {
                    Exit();
                }
            }
        }
        /// <summary>
        /// Builds the one-entry widget map, binding WidgetSettingCertificates to its widget id, and
        /// starts the application with the command-line arguments.
        /// </summary>
        static void Main(string[] args)
        {
            Tizen.Log.Debug(LogTag, "Main SettingMain");
            var widgetSets = new Dictionary<Type, string>();
            widgetSets.Add(typeof(WidgetSettingCertificates), "certificates@org.tizen.cssetting-certificates");
            Program app = new Program(widgetSets);
            app.Run(args);
        }
    }

    /// <summary>
    /// Widget that fills its window with navigator pages. CreateCertList fills _rootCA and
    /// _userCert before the first page is pushed, and every later page is built on demand from
    /// those lists.
    /// </summary>
    internal class WidgetSettingCertificates : Widget
    {
        internal static String LogTag = "SettingMain.Certificate";
        protected View _rootView;
        /// <summary>
        /// Certificates from the ALL_STORE PKCS12 list, filled by CreateCertList. It stays null if
        /// instance creation or that fetch fails, and the list page then shows the no-certificate
        /// message.
        /// </summary>
        private List<Interop.CertSvc.certificateMetadata> _rootCA;
        /// <summary>
        /// User certificates, filled by CreateCertList. It stays null if CreateCertList returns
        /// early.
        /// </summary>
        private List<Interop.CertSvc.certificateMetadata> _userCert;
        /// <summary>
        /// Set in OnCreate from the window's default navigator. Every click handler pushes onto it,
        /// so the handlers work only after OnCreate has run.
        /// </summary>
        private Navigator _navigator;
        public WidgetSettingCertificates() { }
        private void log(string str)
        {
            Tizen.Log.Debug(LogTag, str);
        }
        /// <summary>
        /// Loads the certificate lists before building the first page. The return value of
        /// CreateCertList is not checked, so a failure only leaves the list fields unset.
        /// </summary>
        protected override void OnCreate(string contentInfo, Window window)
        {
            var bundle = Bundle.Decode(contentInfo);
            CreateCertList();

            window.BackgroundColor = Color.Transparent;

            // Pages are stacked on the window's own default navigator; each push adds a page above
            // the current one.
            _navigator = window.GetDefaultNavigator();
            _navigator.Push(CreateFirstPage());
        }
        /// <summary>
        /// Builds the top page: two full-width items, one for each certificate group, inside a
        /// vertical scroller, and a custom back button in the app bar.
        /// </summary>
        private ContentPage CreateFirstPage()
        {
            var scrollableBase = CreateScrollableBase();
            scrollableBase.WidthSpecification = LayoutParamPolicies.MatchParent;
            scrollableBase.HeightSpecification = LayoutParamPolicies.MatchParent;

            var trustedRootCaItem = new DefaultLinearItem()
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                Text = SettingPrivacy.res.locale.Resources.IDS_ST_BODY_TRUSTED_ROOT_CA_CERTIFICATES_ABB,
                IsSelectable = false,
                Margin = new Extents(20, 20, 1, 1),
                CornerRadius = new Vector4(10f, 10f, 10f, 10f)
            };
            // The lambda reads the _rootCA field when the item is clicked, not when the page is
            // built, and it creates a fresh list page on every click.
            trustedRootCaItem.Clicked += (o, e) =>
            {
                _navigator.Push(CreateSecondPage(SettingPrivacy.res.locale.Resources.IDS_ST_BODY_TRUSTED_ROOT_CA_CERTIFICATES_ABB, _rootCA));
            };
            scrollableBase.Add(trustedRootCaItem);

            var userCerItem = new DefaultLinearItem()
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                Text = SettingPrivacy.res.locale.Resources.IDS_ST_BODY_USER_CERTIFICATES,
                IsSelectable = false,
                Margin = new Extents(20, 20, 1, 1),
                CornerRadius = new Vector4(10f, 10f, 10f, 10f)
            };
            // Same pattern as the root CA item, but it passes _userCert and the user-certificates
            // title.
            userCerItem.Clicked += (o, e) =>
            {
                _navigator.Push(CreateSecondPage(SettingPrivacy.res.locale.Resources.IDS_ST_BODY_USER_CERTIFICATES, _userCert));
            };
            scrollableBase.Add(userCerItem);

            var contentPage = CreateContentPage(SettingPrivacy.res.locale.Resources.IDS_ST_HEADER_MANAGE_CERTIFICATES_ABB, scrollableBase);
            // With automatic navigation content off, the app bar does not place its own back
            // control, so the button assigned below is the only one.
            contentPage.AppBar.AutoNavigationContent = false;
            contentPage.WidthSpecification = LayoutParamPolicies.MatchParent;
            contentPage.HeightSpecification = LayoutParamPolicies.MatchParent;
            // Takes the back-button style from the theme's AppBar style, so the button looks like
            // the standard app bar back control.
            var backButton = new Button(((AppBarStyle)ThemeManager.GetStyle("Tizen.NUI.Components.AppBar")).BackButton);
            // This back button does not pop the navigator. It encodes a bundle with WIDGET_ACTION
            // set to POP and passes it to SetContentInfo, which leaves the widget's host to act on
            // it.
            backButton.Clicked += (o, e) =>
            {
                Bundle bundle = new Bundle();
                bundle.AddItem("WIDGET_ACTION", "POP");
                SetContentInfo(bundle.Encode());
            };
            contentPage.AppBar.NavigationContent = backButton;
            return contentPage;
        }

        /// <summary>
        /// Builds a list page for one certificate group. For a null or empty list it returns a page
        /// with one centered message item. Otherwise it adds one clickable item per certificate, in
        /// list order, using its title.
        /// </summary>
        private ContentPage CreateSecondPage(string title, List<Interop.CertSvc.certificateMetadata> certificates)
        {
            var scrollableBase = CreateScrollableBase();
            // Covers both cases where CreateCertList failed (null) and where the store returned
            // nothing (Count 0).
            if (certificates == null || certificates.Count == 0)
            {
                var noCertificate = new DefaultLinearItem()
                {
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    Text = SettingPrivacy.res.locale.Resources.IDS_ST_TPOP_NO_CERTIFICATE_FOUND_DETAIL,
                    IsSelectable = false,
                    Margin = new Extents(20, 20, 1, 1),
                    CornerRadius = new Vector4(10f, 10f, 10f, 10f),
                    CellHorizontalAlignment = HorizontalAlignmentType.Center,
                    CellVerticalAlignment = VerticalAlignmentType.Center,
                    HeightSpecification = LayoutParamPolicies.MatchParent
                };
                scrollableBase.Add(noCertificate);
                return CreateContentPage(title, scrollableBase);
            }

            // Each foreach iteration has its own cert variable, so each click handler below
            // captures the certificate of its own row.
            foreach (Interop.CertSvc.certificateMetadata cert in certificates)
            {
                var item = new DefaultLinearItem()
                {
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    HeightSpecification = LayoutParamPolicies.MatchParent,
                    Text = cert.title,
                    IsSelectable = false,
                    Margin = new Extents(20, 20, 1, 1),
                    CornerRadius = new Vector4(10f, 10f, 10f, 10f)
                };
                item.Clicked += (o, e) =>
                {
                    // The detail page is rebuilt on every click, so GetMetadata runs again each
                    // time.
                    _navigator.Push(CreateCertDetails(cert));
                };
                scrollableBase.Add(item);
            }
            return CreateContentPage(title, scrollableBase);
        }
        /// <summary>
        /// Builds the detail page. It has bold section headers for Owner, Issuer and Certificate
        /// information, then validity dates, serial number, signature algorithm, key usage, CA flag
        /// and public key. Each value is shown as a 1.2-scaled title label followed by a bold value
        /// label, both indented by four leading spaces.
        /// </summary>
        private ContentPage CreateCertDetails(Interop.CertSvc.certificateMetadata cert)
        {
            // Runs before any value of cert is read below, including the before and after dates
            // and rootCa.
            cert.GetMetadata();

            // One bold font map is shared by all section headers and value labels on this page.
            PropertyMap fontStyle = new PropertyMap();
            fontStyle.Add("weight", new PropertyValue("bold"));

            var scrollableBase = CreateScrollableBase();

            // A fixed English text, not a resource string, and no click handler is attached to it.
            var useCerItem = new DefaultLinearItem()
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                Text = "    Use certificate",
                IsSelectable = false,
                Margin = new Extents(20, 20, 1, 0),
                CornerRadius = new Vector4(10f, 10f, 10f, 10f)
            };
            scrollableBase.Add(useCerItem);


            var ownerTextLabel = new TextLabel
            {
                Text = "    " + SettingPrivacy.res.locale.Resources.IDS_SCP_BODY_OWNER_ABB,
                Margin = new Extents(20, 20, 6, 6),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                FontSizeScale = 1.1f,
                FontStyle = fontStyle
            };
            scrollableBase.Add(ownerTextLabel);

            // Owner section: subject common name and subject organization name. Each field adds
            // two labels, its title from GetFieldTitle and its value from GetField.
            List<Interop.CertSvc.CertificateField> ownerFields = new List<Interop.CertSvc.CertificateField>() { Interop.CertSvc.CertificateField.CERTSVC_SUBJECT_COMMON_NAME, Interop.CertSvc.CertificateField.CERTSVC_SUBJECT_ORGANIZATION_NAME };
            foreach (Interop.CertSvc.CertificateField field in ownerFields)
            {
                var titleLabel = new TextLabel
                {
                    Text = "    " + cert.GetFieldTitle(field),
                    Margin = new Extents(20, 20, 1, 0),
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    FontSizeScale = 1.2f,
                };
                var fieldLabel = new TextLabel
                {
                    Text = "    " + cert.GetField(field),
                    Margin = new Extents(20, 20, 1, 0),
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    FontStyle = fontStyle
                };
                scrollableBase.Add(titleLabel);
                scrollableBase.Add(fieldLabel);
            }

            var issuerTextLabel = new TextLabel
            {
                Text = "    " + SettingPrivacy.res.locale.Resources.IDS_ST_BODY_ISSUER,
                Margin = new Extents(20, 20, 6, 6),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                FontSizeScale = 1.1f,
                FontStyle = fontStyle
            };
            scrollableBase.Add(issuerTextLabel);

            // Issuer section: issuer common name and issuer organization name, built in the same
            // title-then-value shape.
            List<Interop.CertSvc.CertificateField> issuerFields = new List<Interop.CertSvc.CertificateField>() { Interop.CertSvc.CertificateField.CERTSVC_ISSUER_COMMON_NAME, Interop.CertSvc.CertificateField.CERTSVC_ISSUER_ORGANIZATION_NAME };
            foreach (Interop.CertSvc.CertificateField field in issuerFields)
            {
                var titleLabel = new TextLabel
                {
                    Text = "    " + cert.GetFieldTitle(field),
                    Margin = new Extents(20, 20, 1, 0),
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    FontSizeScale = 1.2f,
                };
                var fieldLabel = new TextLabel
                {
                    Text = "    " + cert.GetField(field),
                    Margin = new Extents(20, 20, 1, 0),
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    FontStyle = fontStyle
                };
                scrollableBase.Add(titleLabel);
                scrollableBase.Add(fieldLabel);
            }

            var certificateInfoTextLabel = new TextLabel
            {
                Text = "    " + SettingPrivacy.res.locale.Resources.IDS_ST_BODY_CERTIFICATE_INFORMATION,
                Margin = new Extents(20, 20, 6, 6),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                FontSizeScale = 1.1f,
                FontStyle = fontStyle
            };
            scrollableBase.Add(certificateInfoTextLabel);

            // The certificate information section lists only the version field, using the same
            // loop shape as the other sections.
            List<Interop.CertSvc.CertificateField> certInfoFields = new List<Interop.CertSvc.CertificateField>() { Interop.CertSvc.CertificateField.CERTSVC_VERSION };
            foreach (Interop.CertSvc.CertificateField field in certInfoFields)
            {
                var titleLabel = new TextLabel
                {
                    Text = "    " + cert.GetFieldTitle(field),
                    Margin = new Extents(20, 20, 1, 0),
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    FontSizeScale = 1.2f,
                };
                var fieldLabel = new TextLabel
                {
                    Text = "    " + cert.GetField(field),
                    Margin = new Extents(20, 20, 1, 0),
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    FontStyle = fontStyle
                };
                scrollableBase.Add(titleLabel);
                scrollableBase.Add(fieldLabel);
            }

            var validFromTextLabel = new TextLabel
            {
                Text = "    " + SettingPrivacy.res.locale.Resources.IDS_ST_BODY_VALID_FROM_C,
                Margin = new Extents(20, 20, 1, 0),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                FontSizeScale = 1.2f,
            };
            // Format "U" is the .NET universal full date/time pattern: it converts the value to
            // UTC and prints it with the long date and long time patterns.
            var validFromField = new TextLabel
            {
                Text = "    " + cert.before.ToString("U"),
                Margin = new Extents(20, 20, 1, 0),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                FontStyle = fontStyle
            };
            scrollableBase.Add(validFromTextLabel);
            scrollableBase.Add(validFromField);

            var validToTextLabel = new TextLabel
            {
                Text = "    " + SettingPrivacy.res.locale.Resources.IDS_ST_BODY_VALID_TO_C,
                Margin = new Extents(20, 20, 1, 0),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                FontSizeScale = 1.2f,
            };
            // The "valid to" value comes from cert.after and uses the same "U" format as the
            // "valid from" date.
            var validToField = new TextLabel
            {
                Text = "    " + cert.after.ToString("U"),
                Margin = new Extents(20, 20, 1, 0),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                FontStyle = fontStyle
            };
            scrollableBase.Add(validToTextLabel);
            scrollableBase.Add(validToField);

            // Serial number, signature algorithm and key usage follow the dates, each as a title
            // and value pair.
            List<Interop.CertSvc.CertificateField> certFields = new List<Interop.CertSvc.CertificateField>() { Interop.CertSvc.CertificateField.CERTSVC_SERIAL_NUMBER, Interop.CertSvc.CertificateField.CERTSVC_SIGNATURE_ALGORITHM, Interop.CertSvc.CertificateField.CERTSVC_KEY_USAGE };
            foreach (Interop.CertSvc.CertificateField field in certFields)
            {
                var titleLabel = new TextLabel
                {
                    Text = "    " + cert.GetFieldTitle(field),
                    Margin = new Extents(20, 20, 1, 0),
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    FontSizeScale = 1.2f,
                };
                var fieldLabel = new TextLabel
                {
                    Text = "    " + cert.GetField(field),
                    Margin = new Extents(20, 20, 1, 0),
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    FontStyle = fontStyle
                };
                scrollableBase.Add(titleLabel);
                scrollableBase.Add(fieldLabel);
            }

            // Defaults to the False text. Only rootCa exactly equal to 1 shows True, so values
            // such as 0, 2 or -1 all show False.
            string rootCAString = SettingPrivacy.res.locale.Resources.IDS_ST_BODY_FALSE;
            if (cert.rootCa == 1)
            {
                rootCAString = SettingPrivacy.res.locale.Resources.IDS_ST_BODY_TRUE;
            }
            var isRootCATextLabel = new TextLabel
            {
                Text = "    " + SettingPrivacy.res.locale.Resources.IDS_ST_BODY_CERTIFICATION_AUTHORITY_C,
                Margin = new Extents(20, 20, 1, 0),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                FontSizeScale = 1.2f,
            };
            var isRootCAField = new TextLabel
            {
                Text = "    " + rootCAString,
                Margin = new Extents(20, 20, 1, 0),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                FontStyle = fontStyle
            };
            scrollableBase.Add(isRootCATextLabel);
            scrollableBase.Add(isRootCAField);

            // The public key title comes from GetFieldTitle with the key field, like the other
            // field titles.
            var publicKeyTextLabel = new TextLabel
            {
                Text = "    " + cert.GetFieldTitle(Interop.CertSvc.CertificateField.CERTSVC_KEY),
                Margin = new Extents(20, 20, 1, 0),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                FontSizeScale = 1.2f,
            };
            // The key text is multi-line. Each non-overlapping run of eight spaces becomes two,
            // scanning left to right: "        ab" becomes "  ab", and sixteen spaces become four.
            // Unlike the other labels it has no four-space prefix, and only its bottom corners are
            // rounded, closing off the page.
            var publicKeyField = new TextLabel
            {
                Text = cert.GetField(Interop.CertSvc.CertificateField.CERTSVC_KEY).Replace(@"        ", "  "),
                MultiLine = true,
                Margin = new Extents(20, 20, 1, 0),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                FontStyle = fontStyle,
                CornerRadius = new Vector4(0f, 0f, 10f, 10f)
            };
            scrollableBase.Add(publicKeyTextLabel);
            scrollableBase.Add(publicKeyField);

            // The page title is the same certificate-details text whichever list the certificate
            // came from.
            return CreateContentPage(SettingPrivacy.res.locale.Resources.IDS_ST_BODY_CERTIFICATE_DETAILS, scrollableBase);
        }
        /// <summary>
        /// Opens a CertSvc instance, fetches the PKCS12 certificate list, converts it into _rootCA
        /// and frees it, then does the same for the user list into _userCert, and finally frees the
        /// instance. It returns false only when instance creation or the first list fetch fails;
        /// every later failure is just logged and the method returns true.
        /// </summary>
        private bool CreateCertList()
        {
            log("create instance");
            int result;
            IntPtr handle;
            result = Interop.CertSvc.InstanceNew(out handle);
            // No instance exists on this path, so nothing is freed before returning false, and
            // both list fields keep their previous values.
            if (result != (int)Interop.CertSvc.CERTSVCErrorCode.CERTSVC_SUCCESS)
            {
                log("unable to create cert instance, result: " + result.ToString());
                return false;
            }

            log("Instance created");

            IntPtr allStorePKCS12;
            int allStoreLen;
            result = Interop.CertSvc.GetPKCS12CertificateListFromStore(handle, Interop.CertSvc.CertStoreType.ALL_STORE, 0, out allStorePKCS12, out allStoreLen);
            if (result != (int)Interop.CertSvc.CERTSVCErrorCode.CERTSVC_SUCCESS)
            {
                log("unable to get root certificates, result: " + result.ToString());
                // On a fetch failure the list and the instance are still released before
                // returning. _userCert is then never loaded, because the user-list step comes
                // later.
                result = Interop.CertSvc.FreePKCS12CertificateListFromStore(handle, out allStorePKCS12);
                if (result != (int)Interop.CertSvc.CERTSVCErrorCode.CERTSVC_SUCCESS)
                {
                    log("unable to free certlist, result: " + result.ToString());
                }
                Interop.CertSvc.InstanceFree(handle);
                return false;
            }
            log("All store length: " + allStoreLen.ToString());
            // Conversion happens while the handle and the native list are still alive, which is
            // why it comes before the free call below.
            _rootCA = Interop.CertSvc.GetCertLists(handle, allStorePKCS12, allStoreLen);

            // A failed free is only logged; the method goes on to the user list with the same
            // instance.
            result = Interop.CertSvc.FreePKCS12CertificateListFromStore(handle, out allStorePKCS12);
            if (result != (int)Interop.CertSvc.CERTSVCErrorCode.CERTSVC_SUCCESS)
            {
                log("unalbe to free certlist, result: " + result.ToString());
            }

            IntPtr userAllStorePKCS12;
            int userAllStoreLen;
            // A failure here is only logged. The code continues to GetCertLists and the free call
            // with whatever the out parameters hold.
            result = Interop.CertSvc.GetPKCS12UserCertificateListFromStore(handle, Interop.CertSvc.CertStoreType.ALL_STORE, out userAllStorePKCS12, out userAllStoreLen);
            if (result != (int)Interop.CertSvc.CERTSVCErrorCode.CERTSVC_SUCCESS)
            {
                log("unable to get user certificate list, result: " + result.ToString());
            }
            log("User length: " + userAllStoreLen.ToString());
            // Converted the same way as the root list, using the same instance handle, before this
            // list is freed.
            _userCert = Interop.CertSvc.GetCertLists(handle, userAllStorePKCS12, userAllStoreLen);

            result = Interop.CertSvc.FreePKCS12CertificateListFromStore(handle, out userAllStorePKCS12);
            if (result != (int)Interop.CertSvc.CERTSVCErrorCode.CERTSVC_SUCCESS)
            {
                log("unalbe to free user certlist, result: " + result.ToString());
            }
            // The instance is released last, after both native lists have been freed.
            Interop.CertSvc.InstanceFree(handle);

            return true;
        }
        /// <summary>
        /// Every page uses this container. Its vertical LinearLayout stacks children in the order
        /// they are added, and the scrollbar stays visible.
        /// </summary>
        private ScrollableBase CreateScrollableBase(){
            return new ScrollableBase
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                ScrollingDirection = ScrollableBase.Direction.Vertical,
                HideScrollbar = false,
                Layout = new LinearLayout()
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical
                }
            };
        }
        /// <summary>
        /// Wraps a scroller in a full-size ContentPage whose app bar shows the given title. The
        /// call is logged so the order in which pages are built can be followed.
        /// </summary>
        private ContentPage CreateContentPage(string title, ScrollableBase content)
        {
            log("CreateContentPage with title: " + title);
            return new ContentPage()
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                AppBar = new AppBar()
                {
                    Title = title
                },
                Content = content,
            };
        }
        private void OnVerticalScrollOutOfBound(object sender, ScrollOutOfBoundEventArgs e) { }
    }
}
