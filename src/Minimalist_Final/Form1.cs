/*
 * Lets the user disable or re-enable a fixed list of Windows services, switch startup programs on
 * and off, and edit a set of registry and SystemParametersInfo tweaks, all from one WinForms
 * window. The constructor fills static tables of services, registry-backed fields and visual
 * effects. Form1_Load reads the machine's current state into the two service trees, the startup
 * list and the Tweaks tab. Service changes run on one worker thread per checked service. Each
 * worker reports back through Control.Invoke to static updaters that move nodes between the trees,
 * decrement threadsRunning and drive the progress bar. Startup and tweak changes are applied on
 * the UI thread, and td holds the last applied tweak values that Apply and Dismiss compare
 * against.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Minimalist_Final;

namespace Minimalist
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.Button buttonStopAndDisableServices;
        private System.Windows.Forms.Button buttonStartAndEnableServices;
        /// <summary>
        /// Static so the static updaters that ServiceWorker invokes can reach it. Its single root,
        /// Nodes[0], holds the services that are not disabled, and the stop-and-disable button acts
        /// on that root's checked children.
        /// </summary>
        private static MyTreeView treeView1;
        /// <summary>
        /// Static for the same reason as treeView1; its root holds the disabled services, which the
        /// start-and-enable button acts on.
        /// </summary>
        private static MyTreeView treeView2;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.TextBox textBoxMenuShowDelay;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labelMenuShowDelay;
        private System.Windows.Forms.Button buttonTweaksDismiss;
        private System.Windows.Forms.Button buttonTweaksApply;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label labelWaitToKillAppTimeout;
        private System.Windows.Forms.TextBox textBoxWaitToKillAppTimeout;
        private System.Windows.Forms.Label labelHungAppTimeout;
        private System.Windows.Forms.TextBox textboxHungAppTimeout;
        private System.Windows.Forms.Label labelAutoEndTasks;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comboBoxAutoEndTasks;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label labelWaitToKillServiceTimeout;
        private System.Windows.Forms.TextBox textBoxWaitToKillServiceTimeout;
        private System.Windows.Forms.Button buttonLogOff;
        private System.Windows.Forms.Button buttonRestart;
        private System.Windows.Forms.GroupBox groupBoxVisualEffects;
        private System.Windows.Forms.Label labelVisualEffectsPresets;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label labelMultibootTimeout;
        private System.Windows.Forms.CheckedListBox checkedListBoxVisualEffects;
        private System.Windows.Forms.ComboBox comboBoxVisualEffectsPreset;
        private System.Windows.Forms.Label labelJumplistHistory;
        private System.Windows.Forms.Label labelRecentProgramHistory;
        private System.Windows.Forms.TextBox textBoxJumplistHistory;
        private System.Windows.Forms.TextBox textBoxRecentProgramHistory;
        private System.Windows.Forms.ListView listViewStartup;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.Button buttonStartupDismiss;
        private System.Windows.Forms.Button buttonStartupApply;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ComboBox comboBoxUserAccessControl;
        private System.Windows.Forms.Label labelUserAccessControl;
        private System.Windows.Forms.ComboBox comboBoxConsentPromptAdmin;
        private System.Windows.Forms.Label labelConsentPromptAdmin;
        private System.Windows.Forms.TextBox textBoxMultibootTimeout;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Delegate types for the Control.Invoke calls made from worker threads; each one matches
        /// the signature of one static updater below, so the call runs on the UI thread that owns
        /// the controls.
        /// </summary>
        private delegate void SafeStatusChange(string text);
        private delegate void SafeDebugChange(string text);
        private delegate void SafeFlagNode(string text,bool disable);
        private delegate void SafeTransferNode(string text,bool disable,uint errorMsg);
        private delegate void SafeMethodCaller();

        /// <summary>
        /// ExitWindowsEx flags: buttonLogOff_Click ORs LOGOFF with FORCE (0x0 | 0x4 = 0x4), while
        /// buttonRestart_Click passes REBOOT alone, so a restart is not forced.
        /// </summary>
        private const uint EWX_LOGOFF = 0x0;
        private const uint EWX_REBOOT = 0x2;
        private const uint EWX_FORCE = 0x4;

        /**********************configuration*****************************/
        static ValueType[] serviceList;
        /// <summary>
        /// Fixed-capacity tables filled by the constructor; together with serviceList above, unused
        /// slots stay null, and the loops over these tables stop at the first null, so entries must
        /// be packed from index 0.
        /// </summary>
        static ValueType[] regDataFieldPairs;
        static ValueType[] visualEffectsPairs;
        static ValueType[] shutdownSettingsPairs;

        /**********************variables*******************/
        bool disableEvents = false;
        //os version
        int osMajorVersion, osMinorVersion;
        /// <summary>
        /// Snapshot of the Tweaks tab taken by SaveTweaksData; buttonApplyTweaks_Click writes only
        /// values that differ from it, and buttonTweaksDismiss_Click copies it back into the
        /// controls.
        /// </summary>
        TweaksData td;
        /// <summary>
        /// Set while the startup list has focus, so that only check changes made while the user is
        /// in the list enable its Apply and Dismiss buttons.
        /// </summary>
        bool startuplistFocused;
        /************threads*********/
        static int threadsRunning = 0; //this should only be altered in the treeview updater thread
        static bool wait;
        /// <summary>
        /// The status strip items are static so the static updaters run through Invoke can set
        /// them.
        /// </summary>
        private static System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private static System.Windows.Forms.ToolStripStatusLabel status;
        private static System.Windows.Forms.ToolStripStatusLabel debug;
        /// <summary>
        /// Number of workers in the current service batch; UpdateProgressBar divides by it, and it
        /// is set before any worker of that batch starts.
        /// </summary>
        static int totalTasks;
        static ServiceManager sm;
        /// <summary>
        /// The Run key path shared by both registry roots, plus the per-user and all-users Startup
        /// folders read from the Shell Folders key in Form1_Load; each folder's disabled items live
        /// in a sibling folder named with " Disabled" appended.
        /// </summary>
        string regStartupRunPath, startMenuStartupPath, startMenuStartupPathAllUsers;
        /***************************************************************************/
        public Form1()
        {
            // Must run first: the RegDataFieldPair entries below capture the label and field
            // controls that InitializeComponent creates.
            InitializeComponent();

            //service display names, service names, os (unknown=0,xp/2003=1,vista=2)
            Service[] services = {
                new Service("Application Management", "AppMgmt", 2),
                new Service("Bluetooth Support Service", "bthserv", 2),
                new Service("BranchCache", "PeerDistSvc", 2),
                new Service("Certificate Propagation", "CertPropSvc", 2),
                new Service("Distributed Link Tracking Client", "TrkWks", 2),
                new Service("IP Helper", "iphlpsvc", 2),
                new Service("Microsoft iSCSI Initiator Service", "MSiSCSI", 2),
                new Service("Netlogon", "Netlogon", 2),
                new Service("Network Access Protection Agent", "napagent", 2),
                new Service("Offline Files", "CscService", 2),
                new Service("Parental Controls", "WPCSvc", 2),
                new Service("Remote Procedure Call (RPC) Locator", "RpcLocator", 2),
                new Service("Remote Registry", "RemoteRegistry", 2),
                new Service("Smart Card", "SCardSvr", 2),
                new Service("Smart Card Removal Policy", "SCPolicySvc", 2),
                new Service("SNMP Trap", "SNMPTRAP", 2),
                new Service("Storage Service", "StorSvc", 2),
                new Service("Windows Connect Now - Config Registrar", "wcncsvc", 2),
                new Service("Windows Media Player Network Sharing Service", "WMPNetworkSvc", 2),
                new Service("Windows Search", "WSearch", 2),

                new Service("Certificate Propagation", "CertPropSvc", 1),
                new Service("Distributed Link Tracking Client", "TrkWks", 1),
                new Service("Fax", "Fax", 1),
                new Service("IP Helper", "iphlpsvc", 1),
                new Service("Microsoft iSCSI Initiator Service", "MSiSCSI", 1),
                new Service("Netlogon", "Netlogon", 1),
                new Service("Offline Files", "CscService", 1),
                new Service("Remote Registry", "RemoteRegistry", 1),
                new Service("Smart Card", "SCardSvr", 1),
                new Service("Smart Card Removal Policy", "SCPolicySvc", 1),
                new Service("SNMP Trap", "SNMPTRAP", 1),
                new Service("Tablet PC Input Service", "TabletInputService", 1),
                new Service("Terminal Services UserMode Port Redirector", "UmRdpService", 1),
                new Service("WebClient", "WebClient", 1),
                new Service("Windows Remote Management (WS-Management)", "WinRM", 1),
                new Service("Windows Search", "Wsearch", 1),
                new Service("WinHTTP Web Proxy Auto-Discovery Service", "WinHttpAutoProxySvc", 1),

                new Service("Error Reporting Service", "ERSvc", 0),
                new Service("Indexing Service", "cisvc", 0),
                new Service("Net Logon", "Netlogon", 0),
                new Service("NetMeeting Remote Desktop Sharing", "mnmsrvc", 0),
                new Service("Network Provisioning Service", "xmlprov", 0),
                new Service("Portable Media Serial Number Service", "WmdmPmSN", 0),
                new Service("QoS RSVP", "RSVP", 0),
                new Service("Remote Desktop Help Session Manager", "RDSessMgr", 0),
                new Service("Remote Registry", "RemoteRegistry", 0),
                new Service("Secondary Logon", "seclogon", 0),
                new Service("Smart Card", "SCardSvr", 0),
                new Service("TCP/IP NetBIOS Helper Service", "LmHosts", 0),
                new Service("Telnet", "TlntSvr", 0),
                new Service("Uninterruptible Power Supply", "UPS", 0),
                new Service("WebClient", "WebClient", 0),
                new Service("Windows Time", "W32Time", 0),
                new Service("WMI Performance Adapter", "WmiApSrv", 0)
            };
            // The 75-slot capacity caps the list; one more service than that would throw
            // IndexOutOfRangeException in the copy loop below.
            serviceList = new ValueType[75];
            for (int i = 0; i < services.Length; i++)
            {
                serviceList[i] = services[i];
            }

            // The last argument becomes the pair's type: type 0 fields take the registry text
            // as-is, type 1 fields are combo boxes. The order here must match the saved array
            // built in buttonApplyTweaks_Click, which compares by index.
            RegDataFieldPair[] fieldPairs = {
                new RegDataFieldPair(labelMenuShowDelay, textBoxMenuShowDelay, 0),
                new RegDataFieldPair(labelRecentProgramHistory, textBoxRecentProgramHistory, 0),
                new RegDataFieldPair(labelJumplistHistory, textBoxJumplistHistory, 0),
                new RegDataFieldPair(labelWaitToKillAppTimeout, textBoxWaitToKillAppTimeout, 0),
                new RegDataFieldPair(labelWaitToKillServiceTimeout, textBoxWaitToKillServiceTimeout, 0),
                new RegDataFieldPair(labelHungAppTimeout, textboxHungAppTimeout, 0),
                new RegDataFieldPair(labelAutoEndTasks, comboBoxAutoEndTasks, 1),
                new RegDataFieldPair(labelUserAccessControl, comboBoxUserAccessControl, 1),
                new RegDataFieldPair(labelConsentPromptAdmin, comboBoxConsentPromptAdmin, 1)
            };
            regDataFieldPairs = new ValueType[50];
            for (int i = 0; i < fieldPairs.Length; i++)
            {
                regDataFieldPairs[i] = fieldPairs[i];
            }

            // Each pair holds a title, the SystemParametersInfo get and set action codes, and the
            // parameter form SetVisualEffect uses; the trailing true marks the pair read and
            // written through a two-int structure. Only pairs supported by the running OS become
            // checklist items.
            SystemParametersInfoPair[] effectPairs = {
                new SystemParametersInfoPair("Animated combobox", 0x1004, 0x1005, 1),
                new SystemParametersInfoPair("Mouse pointer shadows", 0x101A, 0x101B, 1),
                new SystemParametersInfoPair("Smooth listbox scrolling", 0x1006, 0x1007, 1),
                new SystemParametersInfoPair("Animated menus", 0x1002, 0x1003, 1),
                new SystemParametersInfoPair("Fade out menu items after clicking", 0x1014, 0x1015, 1),
                new SystemParametersInfoPair("Animated tooltips", 0x1016, 0x1017, 1),
                new SystemParametersInfoPair("Animate window elements/controls", 0x1042, 0x1043, 1, 6, 0),
                new SystemParametersInfoPair("Drag windows", 0x26, 0x25, 0),
                new SystemParametersInfoPair("Animate min/max of windows", 0x48, 0x49, 0, true)
            };
            visualEffectsPairs = new ValueType[50];
            for (int i = 0; i < effectPairs.Length; i++)
            {
                visualEffectsPairs[i] = effectPairs[i];
            }
        }

        /// <summary>
        /// CoUninitialize always runs; the service manager handle is closed and the designer
        /// components are disposed only when components was created.
        /// </summary>
        private void ReleaseResources()
        {
            NativeMethods.CoUninitialize();

            if (components != null)
            {
                ServiceManager.CloseSCM();
                components.Dispose();
            }
        }

        /// <summary>
        /// When disposing, the finally block makes base.Dispose(true) run even if releasing the
        /// native resources throws; finalizer-path disposal skips ReleaseResources entirely.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Builds the three tabs; later code depends on its layout. Each tree has one root at
        /// Nodes[0], and the startup list groups sit at index 0 local machine, 1 current user, 2 my
        /// startup folder and 3 all users folder. Each tweak control's Tag names the registry value
        /// it edits.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Disabled Services");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Unneeded Services");
            System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("Registry - Local Machine", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("Registry - Current User", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup3 = new System.Windows.Forms.ListViewGroup("My Startup Folder", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup4 = new System.Windows.Forms.ListViewGroup("All Users Startup Folder", System.Windows.Forms.HorizontalAlignment.Left);
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            treeView2 = new MyTreeView();
            this.buttonStartAndEnableServices = new System.Windows.Forms.Button();
            this.buttonStopAndDisableServices = new System.Windows.Forms.Button();
            treeView1 = new MyTreeView();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.label5 = new System.Windows.Forms.Label();
            this.buttonStartupDismiss = new System.Windows.Forms.Button();
            this.buttonStartupApply = new System.Windows.Forms.Button();
            this.listViewStartup = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.label3 = new System.Windows.Forms.Label();
            this.buttonRestart = new System.Windows.Forms.Button();
            this.buttonLogOff = new System.Windows.Forms.Button();
            this.buttonTweaksDismiss = new System.Windows.Forms.Button();
            this.buttonTweaksApply = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.comboBoxConsentPromptAdmin = new System.Windows.Forms.ComboBox();
            this.comboBoxUserAccessControl = new System.Windows.Forms.ComboBox();
            this.labelConsentPromptAdmin = new System.Windows.Forms.Label();
            this.labelUserAccessControl = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label10 = new System.Windows.Forms.Label();
            this.labelMultibootTimeout = new System.Windows.Forms.Label();
            this.textBoxMultibootTimeout = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.comboBoxAutoEndTasks = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labelAutoEndTasks = new System.Windows.Forms.Label();
            this.labelHungAppTimeout = new System.Windows.Forms.Label();
            this.textboxHungAppTimeout = new System.Windows.Forms.TextBox();
            this.labelWaitToKillServiceTimeout = new System.Windows.Forms.Label();
            this.labelWaitToKillAppTimeout = new System.Windows.Forms.Label();
            this.textBoxWaitToKillServiceTimeout = new System.Windows.Forms.TextBox();
            this.textBoxWaitToKillAppTimeout = new System.Windows.Forms.TextBox();
            this.groupBoxVisualEffects = new System.Windows.Forms.GroupBox();
            this.checkedListBoxVisualEffects = new System.Windows.Forms.CheckedListBox();
            this.labelVisualEffectsPresets = new System.Windows.Forms.Label();
            this.comboBoxVisualEffectsPreset = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelJumplistHistory = new System.Windows.Forms.Label();
            this.labelRecentProgramHistory = new System.Windows.Forms.Label();
            this.labelMenuShowDelay = new System.Windows.Forms.Label();
            this.textBoxJumplistHistory = new System.Windows.Forms.TextBox();
            this.textBoxRecentProgramHistory = new System.Windows.Forms.TextBox();
            this.textBoxMenuShowDelay = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            status = new System.Windows.Forms.ToolStripStatusLabel();
            debug = new System.Windows.Forms.ToolStripStatusLabel();
            toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBoxVisualEffects.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Location = new System.Drawing.Point(12, 27);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(652, 466);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.TabStop = false;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(treeView2);
            this.tabPage1.Controls.Add(this.buttonStartAndEnableServices);
            this.tabPage1.Controls.Add(this.buttonStopAndDisableServices);
            this.tabPage1.Controls.Add(treeView1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(644, 440);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Services";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // treeView2
            // 
            treeView2.CheckBoxes = true;
            treeView2.Location = new System.Drawing.Point(325, 6);
            treeView2.Name = "treeView2";
            treeNode1.Name = "Node1";
            treeNode1.Text = "Disabled Services";
            treeView2.Nodes.AddRange(new TreeNode[] {
            treeNode1});
            treeView2.ShowPlusMinus = false;
            treeView2.ShowRootLines = false;
            treeView2.Size = new System.Drawing.Size(313, 399);
            treeView2.TabIndex = 2;
            treeView2.TabStop = false;
            treeView2.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterCheck);
            treeView2.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeCollapse);
            treeView2.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeCheck);
            // 
            // buttonStartAndEnableServices
            // 
            this.buttonStartAndEnableServices.AutoSize = true;
            this.buttonStartAndEnableServices.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonStartAndEnableServices.Location = new System.Drawing.Point(325, 411);
            this.buttonStartAndEnableServices.Name = "buttonStartAndEnableServices";
            this.buttonStartAndEnableServices.Size = new System.Drawing.Size(185, 23);
            this.buttonStartAndEnableServices.TabIndex = 1;
            this.buttonStartAndEnableServices.Text = "Start and Enable Selected Services";
            this.buttonStartAndEnableServices.UseVisualStyleBackColor = true;
            this.buttonStartAndEnableServices.Click += new System.EventHandler(this.buttonServices_Click);
            // 
            // buttonStopAndDisableServices
            // 
            this.buttonStopAndDisableServices.AutoSize = true;
            this.buttonStopAndDisableServices.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonStopAndDisableServices.Location = new System.Drawing.Point(6, 411);
            this.buttonStopAndDisableServices.Name = "buttonStopAndDisableServices";
            this.buttonStopAndDisableServices.Size = new System.Drawing.Size(187, 23);
            this.buttonStopAndDisableServices.TabIndex = 0;
            this.buttonStopAndDisableServices.Text = "Stop and Disable Selected Services";
            this.buttonStopAndDisableServices.UseVisualStyleBackColor = true;
            this.buttonStopAndDisableServices.Click += new System.EventHandler(this.buttonServices_Click);
            // 
            // treeView1
            // 
            treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            treeView1.CheckBoxes = true;
            treeView1.Location = new System.Drawing.Point(6, 6);
            treeView1.Name = "treeView1";
            treeNode2.Name = "Node0";
            treeNode2.Text = "Unneeded Services";
            treeView1.Nodes.AddRange(new TreeNode[] {
            treeNode2});
            treeView1.ShowPlusMinus = false;
            treeView1.ShowRootLines = false;
            treeView1.Size = new System.Drawing.Size(313, 399);
            treeView1.TabIndex = 0;
            treeView1.TabStop = false;
            treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterCheck);
            treeView1.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeCollapse);
            treeView1.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeCheck);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.label5);
            this.tabPage2.Controls.Add(this.buttonStartupDismiss);
            this.tabPage2.Controls.Add(this.buttonStartupApply);
            this.tabPage2.Controls.Add(this.listViewStartup);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(644, 440);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Startup";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 416);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(235, 13);
            this.label5.TabIndex = 115;
            this.label5.Text = "Programs in orange do not provide company info";
            // 
            // buttonStartupDismiss
            // 
            this.buttonStartupDismiss.Enabled = false;
            this.buttonStartupDismiss.Location = new System.Drawing.Point(482, 411);
            this.buttonStartupDismiss.Name = "buttonStartupDismiss";
            this.buttonStartupDismiss.Size = new System.Drawing.Size(75, 23);
            this.buttonStartupDismiss.TabIndex = 114;
            this.buttonStartupDismiss.Text = "Dismiss";
            this.buttonStartupDismiss.UseVisualStyleBackColor = true;
            // 
            // buttonStartupApply
            // 
            this.buttonStartupApply.Enabled = false;
            this.buttonStartupApply.Location = new System.Drawing.Point(563, 411);
            this.buttonStartupApply.Name = "buttonStartupApply";
            this.buttonStartupApply.Size = new System.Drawing.Size(75, 23);
            this.buttonStartupApply.TabIndex = 113;
            this.buttonStartupApply.Text = "Apply";
            this.buttonStartupApply.UseVisualStyleBackColor = true;
            this.buttonStartupApply.Click += new System.EventHandler(this.buttonStartupApply_Click);
            // 
            // listViewStartup
            // 
            this.listViewStartup.CheckBoxes = true;
            this.listViewStartup.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
            this.listViewStartup.FullRowSelect = true;
            this.listViewStartup.GridLines = true;
            listViewGroup1.Header = "Registry - Local Machine";
            listViewGroup1.Name = "listViewGroupLocalMachine";
            listViewGroup2.Header = "Registry - Current User";
            listViewGroup2.Name = "listViewGroupCurrentUser";
            listViewGroup3.Header = "My Startup Folder";
            listViewGroup3.Name = "listViewGroupMyStartupFolder";
            listViewGroup4.Header = "All Users Startup Folder";
            listViewGroup4.Name = "listViewGroupAllUsersStartupFolder";
            this.listViewStartup.Groups.AddRange(new ListViewGroup[] {
            listViewGroup1,
            listViewGroup2,
            listViewGroup3,
            listViewGroup4});
            this.listViewStartup.Location = new System.Drawing.Point(3, 3);
            this.listViewStartup.MultiSelect = false;
            this.listViewStartup.Name = "listViewStartup";
            this.listViewStartup.Size = new System.Drawing.Size(638, 402);
            this.listViewStartup.TabIndex = 0;
            this.listViewStartup.UseCompatibleStateImageBehavior = false;
            this.listViewStartup.View = System.Windows.Forms.View.Details;
            this.listViewStartup.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewStartup_ItemChecked);
            this.listViewStartup.Leave += new System.EventHandler(this.listViewStartup_Leave);
            this.listViewStartup.Enter += new System.EventHandler(this.listViewStartup_Enter);
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Name";
            this.columnHeader2.Width = 98;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Company";
            this.columnHeader3.Width = 107;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Path";
            this.columnHeader4.Width = 359;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Necessary";
            this.columnHeader5.Width = 63;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.label3);
            this.tabPage3.Controls.Add(this.buttonRestart);
            this.tabPage3.Controls.Add(this.buttonLogOff);
            this.tabPage3.Controls.Add(this.buttonTweaksDismiss);
            this.tabPage3.Controls.Add(this.buttonTweaksApply);
            this.tabPage3.Controls.Add(this.groupBox3);
            this.tabPage3.Controls.Add(this.groupBox4);
            this.tabPage3.Controls.Add(this.groupBox2);
            this.tabPage3.Controls.Add(this.groupBoxVisualEffects);
            this.tabPage3.Controls.Add(this.groupBox1);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(644, 440);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Tweaks";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.RoyalBlue;
            this.label3.Location = new System.Drawing.Point(326, 329);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(309, 27);
            this.label3.TabIndex = 4;
            this.label3.Text = "You will require a relog or restart for the changes in purple to take effect";
            // 
            // buttonRestart
            // 
            this.buttonRestart.Enabled = false;
            this.buttonRestart.Location = new System.Drawing.Point(569, 368);
            this.buttonRestart.Name = "buttonRestart";
            this.buttonRestart.Size = new System.Drawing.Size(75, 23);
            this.buttonRestart.TabIndex = 110;
            this.buttonRestart.Text = "Restart";
            this.buttonRestart.UseVisualStyleBackColor = true;
            this.buttonRestart.Click += new System.EventHandler(this.buttonRestart_Click);
            // 
            // buttonLogOff
            // 
            this.buttonLogOff.Enabled = false;
            this.buttonLogOff.Location = new System.Drawing.Point(326, 368);
            this.buttonLogOff.Name = "buttonLogOff";
            this.buttonLogOff.Size = new System.Drawing.Size(75, 23);
            this.buttonLogOff.TabIndex = 110;
            this.buttonLogOff.Text = "Log Off";
            this.buttonLogOff.UseVisualStyleBackColor = true;
            this.buttonLogOff.Click += new System.EventHandler(this.buttonLogOff_Click);
            // 
            // buttonTweaksDismiss
            // 
            this.buttonTweaksDismiss.Enabled = false;
            this.buttonTweaksDismiss.Location = new System.Drawing.Point(485, 414);
            this.buttonTweaksDismiss.Name = "buttonTweaksDismiss";
            this.buttonTweaksDismiss.Size = new System.Drawing.Size(75, 23);
            this.buttonTweaksDismiss.TabIndex = 111;
            this.buttonTweaksDismiss.Text = "Dismiss";
            this.buttonTweaksDismiss.UseVisualStyleBackColor = true;
            this.buttonTweaksDismiss.Click += new System.EventHandler(this.buttonTweaksDismiss_Click);
            // 
            // buttonTweaksApply
            // 
            this.buttonTweaksApply.Enabled = false;
            this.buttonTweaksApply.Location = new System.Drawing.Point(566, 414);
            this.buttonTweaksApply.Name = "buttonTweaksApply";
            this.buttonTweaksApply.Size = new System.Drawing.Size(75, 23);
            this.buttonTweaksApply.TabIndex = 112;
            this.buttonTweaksApply.Text = "Apply";
            this.buttonTweaksApply.UseVisualStyleBackColor = true;
            this.buttonTweaksApply.Click += new System.EventHandler(this.buttonApplyTweaks_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.comboBoxConsentPromptAdmin);
            this.groupBox3.Controls.Add(this.comboBoxUserAccessControl);
            this.groupBox3.Controls.Add(this.labelConsentPromptAdmin);
            this.groupBox3.Controls.Add(this.labelUserAccessControl);
            this.groupBox3.Location = new System.Drawing.Point(326, 198);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(315, 127);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Vista/7";
            // 
            // comboBoxConsentPromptAdmin
            // 
            this.comboBoxConsentPromptAdmin.DisplayMember = "Tag";
            this.comboBoxConsentPromptAdmin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxConsentPromptAdmin.FormattingEnabled = true;
            this.comboBoxConsentPromptAdmin.Items.AddRange(new object[] {
            "Disabled",
            "Enabled"});
            this.comboBoxConsentPromptAdmin.Location = new System.Drawing.Point(144, 40);
            this.comboBoxConsentPromptAdmin.Name = "comboBoxConsentPromptAdmin";
            this.comboBoxConsentPromptAdmin.Size = new System.Drawing.Size(100, 21);
            this.comboBoxConsentPromptAdmin.TabIndex = 107;
            this.comboBoxConsentPromptAdmin.Tag = "0=Software\\\\Microsoft\\\\Windows\\\\CurrentVersion\\\\Policies\\\\System:ConsentPromptBehaviorAdmin";
            this.comboBoxConsentPromptAdmin.TextChanged += new System.EventHandler(this.comboBoxAutoEndTasks_SelectedIndexChanged);
            // 
            // comboBoxUserAccessControl
            // 
            this.comboBoxUserAccessControl.DisplayMember = "Tag";
            this.comboBoxUserAccessControl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxUserAccessControl.FormattingEnabled = true;
            this.comboBoxUserAccessControl.Items.AddRange(new object[] {
            "Disabled",
            "Enabled"});
            this.comboBoxUserAccessControl.Location = new System.Drawing.Point(144, 13);
            this.comboBoxUserAccessControl.Name = "comboBoxUserAccessControl";
            this.comboBoxUserAccessControl.Size = new System.Drawing.Size(100, 21);
            this.comboBoxUserAccessControl.TabIndex = 107;
            this.comboBoxUserAccessControl.Tag = "0=Software\\\\Microsoft\\\\Windows\\\\CurrentVersion\\\\Policies\\\\System:EnableLUA";
            this.comboBoxUserAccessControl.TextChanged += new System.EventHandler(this.comboBoxAutoEndTasks_SelectedIndexChanged);
            // 
            // labelConsentPromptAdmin
            // 
            this.labelConsentPromptAdmin.AutoSize = true;
            this.labelConsentPromptAdmin.ForeColor = System.Drawing.Color.Purple;
            this.labelConsentPromptAdmin.Location = new System.Drawing.Point(6, 43);
            this.labelConsentPromptAdmin.Name = "labelConsentPromptAdmin";
            this.labelConsentPromptAdmin.Size = new System.Drawing.Size(132, 13);
            this.labelConsentPromptAdmin.TabIndex = 1;
            this.labelConsentPromptAdmin.Text = "Consent Prompt for Admin:";
            // 
            // labelUserAccessControl
            // 
            this.labelUserAccessControl.AutoSize = true;
            this.labelUserAccessControl.ForeColor = System.Drawing.Color.Purple;
            this.labelUserAccessControl.Location = new System.Drawing.Point(6, 16);
            this.labelUserAccessControl.Name = "labelUserAccessControl";
            this.labelUserAccessControl.Size = new System.Drawing.Size(106, 13);
            this.labelUserAccessControl.TabIndex = 1;
            this.labelUserAccessControl.Text = "User Access Control:";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label10);
            this.groupBox4.Controls.Add(this.labelMultibootTimeout);
            this.groupBox4.Controls.Add(this.textBoxMultibootTimeout);
            this.groupBox4.Location = new System.Drawing.Point(4, 127);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(316, 111);
            this.groupBox4.TabIndex = 2;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Startup";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(250, 16);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(12, 13);
            this.label10.TabIndex = 2;
            this.label10.Text = "s";
            // 
            // labelMultibootTimeout
            // 
            this.labelMultibootTimeout.AutoSize = true;
            this.labelMultibootTimeout.Location = new System.Drawing.Point(6, 16);
            this.labelMultibootTimeout.Name = "labelMultibootTimeout";
            this.labelMultibootTimeout.Size = new System.Drawing.Size(94, 13);
            this.labelMultibootTimeout.TabIndex = 1;
            this.labelMultibootTimeout.Text = "Multiboot Timeout:";
            // 
            // textBoxMultibootTimeout
            // 
            this.textBoxMultibootTimeout.Enabled = false;
            this.textBoxMultibootTimeout.Location = new System.Drawing.Point(144, 13);
            this.textBoxMultibootTimeout.MaxLength = 6;
            this.textBoxMultibootTimeout.Name = "textBoxMultibootTimeout";
            this.textBoxMultibootTimeout.Size = new System.Drawing.Size(100, 20);
            this.textBoxMultibootTimeout.TabIndex = 102;
            this.textBoxMultibootTimeout.Tag = "";
            this.textBoxMultibootTimeout.WordWrap = false;
            this.textBoxMultibootTimeout.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxInt_KeyDown);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.comboBoxAutoEndTasks);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.labelAutoEndTasks);
            this.groupBox2.Controls.Add(this.labelHungAppTimeout);
            this.groupBox2.Controls.Add(this.textboxHungAppTimeout);
            this.groupBox2.Controls.Add(this.labelWaitToKillServiceTimeout);
            this.groupBox2.Controls.Add(this.labelWaitToKillAppTimeout);
            this.groupBox2.Controls.Add(this.textBoxWaitToKillServiceTimeout);
            this.groupBox2.Controls.Add(this.textBoxWaitToKillAppTimeout);
            this.groupBox2.Location = new System.Drawing.Point(4, 244);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(316, 147);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Shutdown";
            // 
            // comboBoxAutoEndTasks
            // 
            this.comboBoxAutoEndTasks.DisplayMember = "Tag";
            this.comboBoxAutoEndTasks.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAutoEndTasks.FormattingEnabled = true;
            this.comboBoxAutoEndTasks.Items.AddRange(new object[] {
            "False",
            "True"});
            this.comboBoxAutoEndTasks.Location = new System.Drawing.Point(144, 91);
            this.comboBoxAutoEndTasks.Name = "comboBoxAutoEndTasks";
            this.comboBoxAutoEndTasks.Size = new System.Drawing.Size(100, 21);
            this.comboBoxAutoEndTasks.TabIndex = 107;
            this.comboBoxAutoEndTasks.Tag = "1=Control Panel\\\\Desktop:AutoEndTasks";
            this.comboBoxAutoEndTasks.TextChanged += new System.EventHandler(this.comboBoxAutoEndTasks_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(250, 68);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(20, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "ms";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(250, 42);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(20, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "ms";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(250, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(20, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "ms";
            // 
            // labelAutoEndTasks
            // 
            this.labelAutoEndTasks.AutoSize = true;
            this.labelAutoEndTasks.ForeColor = System.Drawing.Color.Purple;
            this.labelAutoEndTasks.Location = new System.Drawing.Point(6, 94);
            this.labelAutoEndTasks.Name = "labelAutoEndTasks";
            this.labelAutoEndTasks.Size = new System.Drawing.Size(80, 13);
            this.labelAutoEndTasks.TabIndex = 1;
            this.labelAutoEndTasks.Text = "AutoEndTasks:";
            // 
            // labelHungAppTimeout
            // 
            this.labelHungAppTimeout.AutoSize = true;
            this.labelHungAppTimeout.ForeColor = System.Drawing.Color.Purple;
            this.labelHungAppTimeout.Location = new System.Drawing.Point(6, 68);
            this.labelHungAppTimeout.Name = "labelHungAppTimeout";
            this.labelHungAppTimeout.Size = new System.Drawing.Size(93, 13);
            this.labelHungAppTimeout.TabIndex = 1;
            this.labelHungAppTimeout.Text = "HungAppTimeout:";
            // 
            // textboxHungAppTimeout
            // 
            this.textboxHungAppTimeout.Location = new System.Drawing.Point(144, 65);
            this.textboxHungAppTimeout.MaxLength = 6;
            this.textboxHungAppTimeout.Name = "textboxHungAppTimeout";
            this.textboxHungAppTimeout.Size = new System.Drawing.Size(100, 20);
            this.textboxHungAppTimeout.TabIndex = 106;
            this.textboxHungAppTimeout.Tag = "1=Control Panel\\\\Desktop:HungAppTimeout";
            this.textboxHungAppTimeout.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxInt_KeyDown);
            // 
            // labelWaitToKillServiceTimeout
            // 
            this.labelWaitToKillServiceTimeout.AutoSize = true;
            this.labelWaitToKillServiceTimeout.ForeColor = System.Drawing.Color.Purple;
            this.labelWaitToKillServiceTimeout.Location = new System.Drawing.Point(6, 42);
            this.labelWaitToKillServiceTimeout.Name = "labelWaitToKillServiceTimeout";
            this.labelWaitToKillServiceTimeout.Size = new System.Drawing.Size(132, 13);
            this.labelWaitToKillServiceTimeout.TabIndex = 1;
            this.labelWaitToKillServiceTimeout.Text = "WaitToKillServiceTimeout:";
            // 
            // labelWaitToKillAppTimeout
            // 
            this.labelWaitToKillAppTimeout.AutoSize = true;
            this.labelWaitToKillAppTimeout.ForeColor = System.Drawing.Color.Purple;
            this.labelWaitToKillAppTimeout.Location = new System.Drawing.Point(6, 16);
            this.labelWaitToKillAppTimeout.Name = "labelWaitToKillAppTimeout";
            this.labelWaitToKillAppTimeout.Size = new System.Drawing.Size(115, 13);
            this.labelWaitToKillAppTimeout.TabIndex = 1;
            this.labelWaitToKillAppTimeout.Text = "WaitToKillAppTimeout:";
            // 
            // textBoxWaitToKillServiceTimeout
            // 
            this.textBoxWaitToKillServiceTimeout.Location = new System.Drawing.Point(144, 39);
            this.textBoxWaitToKillServiceTimeout.MaxLength = 6;
            this.textBoxWaitToKillServiceTimeout.Name = "textBoxWaitToKillServiceTimeout";
            this.textBoxWaitToKillServiceTimeout.Size = new System.Drawing.Size(100, 20);
            this.textBoxWaitToKillServiceTimeout.TabIndex = 105;
            this.textBoxWaitToKillServiceTimeout.Tag = "0=System\\CurrentControlSet\\Control:WaitToKillServiceTimeout";
            this.textBoxWaitToKillServiceTimeout.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxInt_KeyDown);
            // 
            // textBoxWaitToKillAppTimeout
            // 
            this.textBoxWaitToKillAppTimeout.Location = new System.Drawing.Point(144, 13);
            this.textBoxWaitToKillAppTimeout.MaxLength = 6;
            this.textBoxWaitToKillAppTimeout.Name = "textBoxWaitToKillAppTimeout";
            this.textBoxWaitToKillAppTimeout.Size = new System.Drawing.Size(100, 20);
            this.textBoxWaitToKillAppTimeout.TabIndex = 104;
            this.textBoxWaitToKillAppTimeout.Tag = "1=Control Panel\\\\Desktop:WaitToKillAppTimeout";
            this.textBoxWaitToKillAppTimeout.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxInt_KeyDown);
            // 
            // groupBoxVisualEffects
            // 
            this.groupBoxVisualEffects.Controls.Add(this.checkedListBoxVisualEffects);
            this.groupBoxVisualEffects.Controls.Add(this.labelVisualEffectsPresets);
            this.groupBoxVisualEffects.Controls.Add(this.comboBoxVisualEffectsPreset);
            this.groupBoxVisualEffects.Location = new System.Drawing.Point(326, 4);
            this.groupBoxVisualEffects.Name = "groupBoxVisualEffects";
            this.groupBoxVisualEffects.Size = new System.Drawing.Size(315, 188);
            this.groupBoxVisualEffects.TabIndex = 2;
            this.groupBoxVisualEffects.TabStop = false;
            this.groupBoxVisualEffects.Text = "Visual Effects";
            // 
            // checkedListBoxVisualEffects
            // 
            this.checkedListBoxVisualEffects.CheckOnClick = true;
            this.checkedListBoxVisualEffects.FormattingEnabled = true;
            this.checkedListBoxVisualEffects.Location = new System.Drawing.Point(6, 40);
            this.checkedListBoxVisualEffects.Name = "checkedListBoxVisualEffects";
            this.checkedListBoxVisualEffects.Size = new System.Drawing.Size(303, 139);
            this.checkedListBoxVisualEffects.TabIndex = 109;
            this.checkedListBoxVisualEffects.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxVisualEffects_ItemCheck);
            // 
            // labelVisualEffectsPresets
            // 
            this.labelVisualEffectsPresets.AutoSize = true;
            this.labelVisualEffectsPresets.Location = new System.Drawing.Point(6, 16);
            this.labelVisualEffectsPresets.Name = "labelVisualEffectsPresets";
            this.labelVisualEffectsPresets.Size = new System.Drawing.Size(107, 13);
            this.labelVisualEffectsPresets.TabIndex = 1;
            this.labelVisualEffectsPresets.Text = "Visual Effects Preset:";
            // 
            // comboBoxVisualEffectsPreset
            // 
            this.comboBoxVisualEffectsPreset.DisplayMember = "Tag";
            this.comboBoxVisualEffectsPreset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVisualEffectsPreset.Enabled = false;
            this.comboBoxVisualEffectsPreset.FormattingEnabled = true;
            this.comboBoxVisualEffectsPreset.Items.AddRange(new object[] {
            "Performance",
            "Recommended",
            "Quality"});
            this.comboBoxVisualEffectsPreset.Location = new System.Drawing.Point(144, 13);
            this.comboBoxVisualEffectsPreset.Name = "comboBoxVisualEffectsPreset";
            this.comboBoxVisualEffectsPreset.Size = new System.Drawing.Size(100, 21);
            this.comboBoxVisualEffectsPreset.TabIndex = 108;
            this.comboBoxVisualEffectsPreset.Tag = "1=Control Panel\\\\Desktop:AutoEndTasks";
            this.comboBoxVisualEffectsPreset.TextChanged += new System.EventHandler(this.comboBoxAutoEndTasks_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelJumplistHistory);
            this.groupBox1.Controls.Add(this.labelRecentProgramHistory);
            this.groupBox1.Controls.Add(this.labelMenuShowDelay);
            this.groupBox1.Controls.Add(this.textBoxJumplistHistory);
            this.groupBox1.Controls.Add(this.textBoxRecentProgramHistory);
            this.groupBox1.Controls.Add(this.textBoxMenuShowDelay);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Location = new System.Drawing.Point(4, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(316, 117);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Start Menu";
            // 
            // labelJumplistHistory
            // 
            this.labelJumplistHistory.AutoSize = true;
            this.labelJumplistHistory.ForeColor = System.Drawing.Color.Purple;
            this.labelJumplistHistory.Location = new System.Drawing.Point(6, 68);
            this.labelJumplistHistory.Name = "labelJumplistHistory";
            this.labelJumplistHistory.Size = new System.Drawing.Size(87, 13);
            this.labelJumplistHistory.TabIndex = 1;
            this.labelJumplistHistory.Text = "# jumplist history:\r\n";
            // 
            // labelRecentProgramHistory
            // 
            this.labelRecentProgramHistory.AutoSize = true;
            this.labelRecentProgramHistory.ForeColor = System.Drawing.Color.Purple;
            this.labelRecentProgramHistory.Location = new System.Drawing.Point(6, 42);
            this.labelRecentProgramHistory.Name = "labelRecentProgramHistory";
            this.labelRecentProgramHistory.Size = new System.Drawing.Size(124, 13);
            this.labelRecentProgramHistory.TabIndex = 1;
            this.labelRecentProgramHistory.Text = "# recent program history:\r\n";
            // 
            // labelMenuShowDelay
            // 
            this.labelMenuShowDelay.AutoSize = true;
            this.labelMenuShowDelay.ForeColor = System.Drawing.Color.Purple;
            this.labelMenuShowDelay.Location = new System.Drawing.Point(6, 16);
            this.labelMenuShowDelay.Name = "labelMenuShowDelay";
            this.labelMenuShowDelay.Size = new System.Drawing.Size(91, 13);
            this.labelMenuShowDelay.TabIndex = 1;
            this.labelMenuShowDelay.Text = "MenuShowDelay:\r\n";
            // 
            // textBoxJumplistHistory
            // 
            this.textBoxJumplistHistory.Location = new System.Drawing.Point(144, 65);
            this.textBoxJumplistHistory.MaxLength = 6;
            this.textBoxJumplistHistory.Name = "textBoxJumplistHistory";
            this.textBoxJumplistHistory.Size = new System.Drawing.Size(100, 20);
            this.textBoxJumplistHistory.TabIndex = 102;
            this.textBoxJumplistHistory.Tag = "1=Software\\\\Microsoft\\\\Windows\\\\CurrentVersion\\\\Explorer\\\\Advanced:Start_JumpListItems";
            this.textBoxJumplistHistory.WordWrap = false;
            this.textBoxJumplistHistory.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxInt_KeyDown);
            // 
            // textBoxRecentProgramHistory
            // 
            this.textBoxRecentProgramHistory.Location = new System.Drawing.Point(144, 39);
            this.textBoxRecentProgramHistory.MaxLength = 6;
            this.textBoxRecentProgramHistory.Name = "textBoxRecentProgramHistory";
            this.textBoxRecentProgramHistory.Size = new System.Drawing.Size(100, 20);
            this.textBoxRecentProgramHistory.TabIndex = 101;
            this.textBoxRecentProgramHistory.Tag = "1=Software\\\\Microsoft\\\\Windows\\\\CurrentVersion\\\\Explorer\\\\Advanced:Start_MinMFU";
            this.textBoxRecentProgramHistory.WordWrap = false;
            this.textBoxRecentProgramHistory.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxInt_KeyDown);
            // 
            // textBoxMenuShowDelay
            // 
            this.textBoxMenuShowDelay.Location = new System.Drawing.Point(144, 13);
            this.textBoxMenuShowDelay.MaxLength = 6;
            this.textBoxMenuShowDelay.Name = "textBoxMenuShowDelay";
            this.textBoxMenuShowDelay.Size = new System.Drawing.Size(100, 20);
            this.textBoxMenuShowDelay.TabIndex = 100;
            this.textBoxMenuShowDelay.Tag = "1=Control Panel\\\\Desktop:MenuShowDelay";
            this.textBoxMenuShowDelay.WordWrap = false;
            this.textBoxMenuShowDelay.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxInt_KeyDown);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(250, 16);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(20, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "ms";
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(676, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(92, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(52, 20);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            status,
            debug,
            toolStripProgressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 496);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this.statusStrip1.Size = new System.Drawing.Size(676, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // status
            // 
            status.Name = "status";
            status.Size = new System.Drawing.Size(459, 17);
            status.Spring = true;
            status.Text = "Status";
            status.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // debug
            // 
            debug.Name = "debug";
            debug.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStripProgressBar1
            // 
            toolStripProgressBar1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            toolStripProgressBar1.Name = "toolStripProgressBar1";
            toolStripProgressBar1.Size = new System.Drawing.Size(200, 16);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(676, 518);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "Minimalist 0.11";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBoxVisualEffects.ResumeLayout(false);
            this.groupBoxVisualEffects.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Loads everything the tabs show. The service set is chosen by OS version: 5.1 gives 0,
        /// 6.0 gives 1, and 6.1 or 10.0 gives 2 (any major above 6 counts as at least 6.1), and
        /// RefreshTreeViews shows only services with that os code.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            osMajorVersion = Environment.OSVersion.Version.Major;
            osMinorVersion = Environment.OSVersion.Version.Minor;
            //services: xp/2003=0, vista=1, 7=2
            RefreshTreeViews(osMajorVersion < 6 ? 0 : OSVersionAtLeast(6, 1) ? 2 : 1);

            // Suppresses the change handlers while controls are filled, so loading values doesn't
            // enable Apply or Dismiss.
            disableEvents = true;
            //startup
            regStartupRunPath = @"Software\Microsoft\Windows\CurrentVersion\Run";
            // Startup comes from the current-user root (1) and Common Startup from local machine
            // (0); a missing value yields an error string, Directory.Exists fails on it, and
            // EnumerateFiles then adds nothing.
            startMenuStartupPath = ReadRegValue(@"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", "Startup", 1);
            startMenuStartupPathAllUsers = ReadRegValue(@"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", "Common Startup", 0);
            // Root 0 is local machine and 1 is current user. Entries under Run are listed checked,
            // and entries under the sibling RunDisabled key are listed unchecked.
            for (int root = 0; root < 2; root++)
            {
                EnumerateRegValues(regStartupRunPath, root, true);
                EnumerateRegValues(regStartupRunPath + "Disabled", root, false);
            }
            // Each folder is listed twice: its own files checked and the files of its " Disabled"
            // sibling unchecked.
            EnumerateFiles(startMenuStartupPath, false, true);
            EnumerateFiles(startMenuStartupPath + " Disabled", false, false);
            EnumerateFiles(startMenuStartupPathAllUsers, true, true);
            EnumerateFiles(startMenuStartupPathAllUsers + " Disabled", true, false);

            //tweaks: Tag "root=path:value", root 0 local machine, 1 current user
            for (int i = 0; i < regDataFieldPairs.Length && regDataFieldPairs[i] != null; i++)
            {
                RegDataFieldPair pair = (RegDataFieldPair)regDataFieldPairs[i];
                Control field = (Control)pair.obj;
                // Example: a Tag of the form "1=<key path>:MenuShowDelay" splits into "1", the key
                // path and "MenuShowDelay", so neither the path nor the value name may contain '='
                // or ':'.
                string[] tag = ((string)field.Tag).Split('=', ':');
                // tag[0] picks the registry root through RegRoot; a missing key or value comes
                // back as an "Error" string and leaves the field at its designer default.
                string value = ReadRegValue(tag[1], tag[2], int.Parse(tag[0]));
                if (!value.StartsWith("Error"))
                {
                    // Combo boxes map a stored "0" to index 0 and any other value, such as "1" or
                    // "5", to index 1.
                    if (pair.type == 0)
                    {
                        field.Text = value;
                    }
                    else
                    {
                        ((ComboBox)field).SelectedIndex = value == "0" ? 0 : 1;
                    }
                }
                // Fields whose minimum OS version is above the running one are greyed out together
                // with their label; their value may still have been loaded above.
                if (!OSVersionAtLeast(pair.minOSMajorVersion, pair.minOSMinorVersion))
                {
                    field.Enabled = false;
                    pair.label.Enabled = false;
                }
            }
            // Effects the OS doesn't support are skipped, so checklist item n need not be table
            // entry n; buttonApplyTweaks_Click keeps a separate counter for this reason.
            for (int i = 0; i < visualEffectsPairs.Length && visualEffectsPairs[i] != null; i++)
            {
                SystemParametersInfoPair pair = (SystemParametersInfoPair)visualEffectsPairs[i];
                if (OSVersionAtLeast(pair.minOSMajorVersion, pair.minOSMinorVersion))
                {
                    // The checkbox starts in the state the system currently reports for that
                    // effect.
                    checkedListBoxVisualEffects.Items.Add(pair.title, GetVisualEffect(pair));
                }
            }
            //adding checked items raises ItemCheck
            buttonTweaksApply.Enabled = false;
            buttonTweaksDismiss.Enabled = false;
            disableEvents = false;
        }

        /// <summary>
        /// Example: on 6.1, (6, 0) and (6, 1) are true and (6, 2) is false; on 10.0 any 6.x request
        /// is true because the major alone decides.
        /// </summary>
        private bool OSVersionAtLeast(int major, int minor)
        {
            return osMajorVersion > major || (osMajorVersion == major && osMinorVersion >= minor);
        }

        //conversions from service list to view
        private unsafe void RefreshTreeViews(int os)
        {
            // Rebuilds both service trees from serviceList for one os code, asking the service
            // manager for each service's state. It needs unsafe code to pass the name to
            // CheckService as a char pointer.
            TreeNode enabledNode = null;
            TreeNode disabledNode = null;

            //remove old nodes
            treeView1.Nodes[0].Nodes.Clear();
            // Clearing the Disabled root and unchecking it resets treeView2; treeView1's root
            // check is recomputed after the loop.
            treeView2.Nodes[0].Nodes.Clear();
            treeView2.Nodes[0].Checked = false;

            // conversion
            ServiceManager.OpenSCM();
            for (int i = 0; i < serviceList.Length; i++)
            {
                // The table is packed, so the first null slot ends the scan.
                if (serviceList[i] == null)
                {
                    break;
                }
                Service service = (Service)serviceList[i];
                // Services for other OS codes are skipped without opening them.
                if (os == service.os)
                {
                    // The name is copied into unmanaged UTF-16 memory for CheckService and freed
                    // after the checks below, once per matched service.
                    IntPtr serviceName = Marshal.StringToHGlobalUni(service.serviceName);
                    uint st = ServiceManager.CheckService((char*)serviceName.ToPointer());
                    // Routing by the returned code: 0x0426 goes to the Disabled tree, 0x0424 is
                    // dropped, 0x0001 goes to the Unneeded tree in dark blue with a suffix, 0x0004
                    // goes there plain, and any other code only appends a marker to the debug
                    // label.
                    if (st == 0x0426)
                    {
                        disabledNode = new TreeNode(service.text);
                        disabledNode.Tag = service.serviceName;
                        treeView2.Nodes[0].Nodes.Add(disabledNode);
                    }
                    else if (st == 0x0424)
                    {
                        //service does not exist
                    }
                    else if (st == 0x0001)
                    {
                        // The suffix becomes part of the node text, which FlagNode and
                        // TransferNode later search by; TransferNode strips it again on success.
                        enabledNode = new TreeNode(service.text + " (not disabled)");
                        enabledNode.Tag = service.serviceName;
                        enabledNode.ForeColor = Color.DarkBlue;
                        treeView1.Nodes[0].Nodes.Add(enabledNode);
                    }
                    else if (st == 0x0004)
                    {
                        enabledNode = new TreeNode(service.text);
                        enabledNode.Tag = service.serviceName;
                        treeView1.Nodes[0].Nodes.Add(enabledNode);
                    }
                    else
                    {
                        // The service is left out of both trees in this case.
                        debug.Text += "Odd! ";
                    }

                    Marshal.FreeHGlobal(serviceName);
                }

            }
            // Closed here because buttonServices_Click opens its own handle for each batch.
            ServiceManager.CloseSCM();
            bool enable = false;
            // A fresh rebuild creates no red nodes, so this enables treeView1 exactly when it has
            // at least one child.
            for (int i = 0; i < treeView1.Nodes[0].Nodes.Count; i++)
            {
                if (treeView1.Nodes[0].Nodes[i].ForeColor != Color.Red)
                {
                    enable = true;
                }
            }
            treeView1.Enabled = enable;
            treeView1.Nodes[0].Checked = false;
            // Checking the root cascades through treeView_AfterCheck, preselecting every unneeded
            // service for the disable button.
            if (enable)
            {
                treeView1.Nodes[0].Checked = true;
            }
            // Trees are expanded once; treeView_BeforeCollapse keeps them that way.
            treeView1.ExpandAll();
            treeView2.ExpandAll();

        }
        /********************TreeView helper functions***************************************************/
        private void treeView_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            //need to respect thread-safety
            if (threadsRunning != 0)
            {
                // Blocks every check change, including the root cascade, while a service batch
                // runs, so the set of checked nodes can't change under the workers.
                e.Cancel = true;
            }
            // Red nodes, left by a partial disable in TransferNode, can never be checked and so
            // never join a batch.
            if (e.Node.ForeColor == Color.Red)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Mirrors a root check onto its children. Each child assignment raises AfterCheck again,
        /// but a child isn't TopNode, so it doesn't cascade further, and treeView_BeforeCheck may
        /// still refuse individual children.
        /// </summary>
        private void treeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            TreeView tv = (TreeView)sender;
            //only top node exists when the form is initialized
            if (tv.TopNode == e.Node)
            {
                if (e.Node.Checked)
                {
                    for (int i = 0; i < e.Node.Nodes.Count; i++)
                    {
                        e.Node.Nodes[i].Checked = true;
                    }
                }
                else
                {
                    for (int i = 0; i < e.Node.Nodes.Count; i++)
                    {
                        e.Node.Nodes[i].Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Always cancels, so the roots stay expanded; ShowPlusMinus is off, so there is no
        /// expander to collapse them with anyway.
        /// </summary>
        private void treeView_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            e.Cancel = true;
        }

        /*****************thread GUI updaters*****************************/
        static void FlagNode(String text, bool disable)
        {
            // Runs on the UI thread through Invoke. It marks a service dark green as in progress,
            // looking in treeView1 when disabling and in treeView2 when enabling.
            TreeView tvOld = null;
            TreeNode tn = null;
            //find the original treeview
            if (disable)
            {
                tvOld = treeView1;
            }
            else
            {
                tvOld = treeView2;
            }
            //grab the node
            for (int i = 0; i < tvOld.Nodes[0].Nodes.Count; i++)
            {
                // Matches on the full display text, including any suffix; with duplicate texts,
                // the last match wins.
                if (tvOld.Nodes[0].Nodes[i].Text == text)
                {
                    tn = tvOld.Nodes[0].Nodes[i];
                }
            }
            tn.ForeColor = Color.DarkGreen;
        }

        //transfer node
        static void TransferNode(String text, bool disable,uint errorMsg)
        {
            // Runs on the UI thread after a worker finishes, moving the node to the destination
            // tree and closing out the batch when it is the last one. The source tree is treeView1
            // when disabling, and treeView2 otherwise.
            TreeView tv = null;
            TreeView tvOld = null;
            TreeNode tn = null;

            if (disable)
            {
                tv = treeView2; tvOld = treeView1;
            }
            else
            {
                tv = treeView1; tvOld = treeView2;
            }
            //any other error: the service stays where it was
            if (errorMsg != 0 && errorMsg != 0x041D)
            {
                tv = tvOld;
            }

            // The destination tree may have been disabled while it was empty of usable nodes, so
            // it is re-enabled before receiving a node.
            tv.Enabled = true;

            // Finds the node by the same display text FlagNode used.
            for (int i = 0; i < tvOld.Nodes[0].Nodes.Count; i++)
            {
                if (tvOld.Nodes[0].Nodes[i].Text == text)
                {
                    tn = tvOld.Nodes[0].Nodes[i];
                }
            }
            // The node is removed even when it stays in the same tree; it is re-added below, and
            // Sort puts it back in order.
            tvOld.Nodes[0].Nodes.Remove(tn);
            tn.Checked = false;
            if (errorMsg != 0)
            {
                if (disable)
                {
                    // Code 0x041D is the only partial result handled: a disable moves the node to
                    // the Disabled tree in red, so BeforeCheck locks it there. An enable moves it
                    // to the Unneeded tree in dark blue. Other errors keep the dark green from
                    // FlagNode.
                    if (errorMsg == 0x041D)
                    {
                        tn.Checked = false;
                        tn.ForeColor = Color.Red;
                        tn.Text = tn.Text + " (stopped, not disabled)";
                    }
                }
                else
                {
                    if (errorMsg == 0x041D)
                    {
                        tn.Checked = false;
                        tn.ForeColor = Color.DarkBlue;
                        tn.Text = tn.Text + " (not running, manual)";
                    }
                }
            }
            else
            {
                tn.ForeColor = Color.Black;
                //only the state this program appended, not a '(' of the name
                int trim = tn.Text.EndsWith("disabled)") || tn.Text.EndsWith("manual)") ? tn.Text.LastIndexOf(" (") : -1;
                // Example: "Remote Procedure Call (RPC) Locator (not disabled)" ends with
                // "disabled)", so LastIndexOf(" (") cuts at the last " (" and leaves "Remote
                // Procedure Call (RPC) Locator".
                if (trim >= 0)
                {
                    tn.Text = tn.Text.Remove(trim);
                }
            }
            // Sort orders the whole tree by node text after the insert.
            tv.Nodes[0].Nodes.Add(tn);
            tv.Sort();

            if (tv.Nodes[0].Nodes.Count == 1)
            {
                tv.Nodes[0].Expand();
            }

            //check if threads are still running
            threadsRunning--;

            // The batch's increments and this decrement all run on the UI thread (this one through
            // Invoke), so they don't race. At zero, the roots are unchecked, which also unchecks
            // their children, and treeView1's root is then rechecked if any non-red child remains.
            if (threadsRunning == 0)
            {
                bool enable = false;
                for (int i = 0; i < treeView1.Nodes[0].Nodes.Count; i++)
                {
                    if (treeView1.Nodes[0].Nodes[i].ForeColor != Color.Red)
                    {
                        enable = true;
                    }
                }
                treeView1.Enabled = enable;
                treeView1.Nodes[0].Checked = false;
                treeView2.Nodes[0].Checked = false;
                if (enable)
                {
                    treeView1.Nodes[0].Checked = true;
                }
            }


        }

        /// <summary>
        /// Invoked from ServiceWorker to report a failed service; ChangeDebugText below does the
        /// same for the error code.
        /// </summary>
        static void ChangeStatusText(String text)
        {
            status.Text = text;
        }

        static void ChangeDebugText(String text)
        {
            debug.Text = text;
        }

        //should only be done in services for now
        static void UpdateProgressBar()
        {
            // Example: with totalTasks 4 and threadsRunning already decremented to 3 by
            // TransferNode, the bar shows 100 - 300 / 4 = 25; the last worker brings it to 100.
            toolStripProgressBar1.Value = 100 - threadsRunning * 100 / totalTasks;
            // On reaching 100, the completion text replaces any "Could not change" status and the
            // bar resets to 0; the debug label keeps the last error code.
            if (toolStripProgressBar1.Value == 100)
            {
                status.Text = "Applied Service Changes!";
                toolStripProgressBar1.Value  = 0;
            }

        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Version 0.11\nWritten by Jordan Blake with VC++ 2008\n© 2011", "About", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NativeMethods.exit(0);
        }

        /// <summary>
        /// Lists the files of one startup folder into the startup list, checked when enabled is
        /// true. A missing folder adds nothing and returns a status string that Form1_Load doesn't
        /// read.
        /// </summary>
        private string EnumerateFiles(string path, bool allusers,bool enabled)
        {
            string[] paths;
            string file, extension,fileName,companyName="",productName="";

            if (Directory.Exists(path))
            {
                paths = Directory.GetFiles(path);

                foreach (string s in paths)
                {
                    file = Path.GetFileName(s);
                    // Takes the text after the last dot. A name without a dot yields the whole
                    // name, and the comparison below is case-sensitive, so only a lowercase "lnk"
                    // is resolved.
                    extension = file.Substring(file.LastIndexOf(".") + 1);
                    if (file != "desktop.ini")
                    {
                        fileName = s;

                        // A shortcut is resolved through the WSH COM shortcut object, so version
                        // info and the Path column come from its target rather than from the .lnk
                        // file.
                        if (extension == "lnk")
                        {
                            //get path
                            IWshRuntimeLibrary.WshShell wsh = new IWshRuntimeLibrary.WshShellClass();
                            IWshRuntimeLibrary.IWshShortcut link = (IWshRuntimeLibrary.IWshShortcut)wsh.CreateShortcut(s);
                            fileName = link.TargetPath;
                        }
                        companyName = GetVersionValue(fileName, "CompanyName");
                        productName = GetVersionValue(fileName, "ProductName");

                        ListViewItem li = new ListViewItem(
                            new string[] {productName,companyName,
                                fileName,
                                "TODO",
                                file});
                        // Group indexes follow the order set in InitializeComponent: 2 is the
                        // per-user folder and 3 is all users.
                        if (!allusers)
                        {
                            li.Group = listViewStartup.Groups[2];

                        }
                        else
                        {
                            li.Group = listViewStartup.Groups[3];
                        }
                        li.Checked = enabled;
                        // Company and product cells turn orange when the file has no company info,
                        // which includes a target that doesn't exist.
                        if (companyName == "Unknown")
                        {
                            li.UseItemStyleForSubItems = false;
                            li.SubItems[0].ForeColor = Color.Orange;
                            li.SubItems[1].ForeColor = Color.Orange;
                        }
                        listViewStartup.Items.Add(li);
                    }


                }
                return "Success";
            }
            else
            {
                return "No such directory";
            }

        }
        //registry Run values: local machine (root 0) or current user (root 1)
        private void EnumerateRegValues(string path, int root, bool enabled)
        {
            // Lists each value of one Run-style key as a startup entry, grouped by root and
            // checked when enabled is true; a missing key adds nothing.
            using (RegistryKey key = RegRoot(root).OpenSubKey(path))
            {
                if (key == null)
                {
                    return;
                }
                foreach (string name in key.GetValueNames())
                {
                    string fileName = ReadRegValue(path, name, root);
                    // Example: "\"C:\\x\\a.exe\" /min" splits on quotes to C:\x\a.exe. An unquoted
                    // command with arguments is used whole, so File.Exists fails and the entry
                    // shows "Unknown".
                    string file = fileName.StartsWith("\"") ? fileName.Split('"')[1] : fileName;
                    string companyName = GetVersionValue(file, "CompanyName");
                    ListViewItem li = new ListViewItem(
                        new string[] {GetVersionValue(file, "ProductName"), companyName,
                            fileName,
                            "TODO",
                            name});
                    // Root 0 or 1 doubles as the group index, so the first two groups in
                    // InitializeComponent must stay local machine, then current user.
                    li.Group = listViewStartup.Groups[root];
                    li.Checked = enabled;
                    if (companyName == "Unknown")
                    {
                        li.UseItemStyleForSubItems = false;
                        li.SubItems[0].ForeColor = Color.Orange;
                        li.SubItems[1].ForeColor = Color.Orange;
                    }
                    listViewStartup.Items.Add(li);
                }
            }
        }

        //"CompanyName" or "ProductName" of the file's version info, "Unknown" when there is none
        private string GetVersionValue(string file, string field)
        {
            string value = null;
            if (File.Exists(file))
            {
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(file);
                // Any field name other than "CompanyName" returns the product name; a missing file
                // or an empty value both give "Unknown".
                value = field == "CompanyName" ? info.CompanyName : info.ProductName;
            }
            return string.IsNullOrEmpty(value) ? "Unknown" : value;
        }

        /// <summary>
        /// Only 0 selects local machine; every other value, not just 1, selects the current user
        /// hive.
        /// </summary>
        private static RegistryKey RegRoot(int root)
        {
            return root == 0 ? Registry.LocalMachine : Registry.CurrentUser;
        }

        /// <summary>
        /// Returns the value as text (a DWORD 400 gives "400"). A missing key or value gives a
        /// string starting "Error - No Such Key or Value", and callers tell failure apart only by
        /// that prefix.
        /// </summary>
        private string ReadRegValue(string path, string name, int root)
        {
            using (RegistryKey key = RegRoot(root).OpenSubKey(path))
            {
                object value = key == null ? null : key.GetValue(name);
                return value == null ? "Error - No Such Key or Value: " + path + ":" + name : value.ToString();
            }
        }

        //creates the key when it is missing; keepKind: an existing DWORD value stays a DWORD
        private string SetRegValue(string path, string name, int root, string value, bool keepKind)
        {
            try
            {
                // CreateSubKey opens the key for writing, creating it when it is missing.
                using (RegistryKey key = RegRoot(root).CreateSubKey(path))
                {
                    // If the value already exists as a DWORD, the text is parsed back to an int.
                    // Non-numeric text then throws, and the catch below turns that into an "Error
                    // - " string instead of storing it as a string value.
                    if (keepKind && key.GetValue(name) is int)
                    {
                        key.SetValue(name, int.Parse(value), RegistryValueKind.DWord);
                    }
                    else
                    {
                        key.SetValue(name, value);
                    }
                }
                return "Success";
            }
            catch (Exception ex)
            {
                // Any failure, such as access denied or a parse error, is returned rather than
                // thrown; callers compare the result against "Success".
                return "Error - " + ex.Message;
            }
        }

        /// <summary>
        /// Deletes one value; a missing key gives an error string.
        /// </summary>
        private string RemoveRegValue(string path, string name, int root)
        {
            using (RegistryKey key = RegRoot(root).OpenSubKey(path, true))
            {
                if (key == null)
                {
                    return "Error - No Such Key: " + path;
                }
                // throwOnMissingValue is false, so a value that is already gone still reports
                // "Success".
                key.DeleteValue(name, false);
                return "Success";
            }
        }
        /// <summary>
        /// Filters keys in the numeric text boxes, and any key it lets through enables Apply and
        /// Dismiss.
        /// </summary>
        private void textBoxInt_KeyDown(object sender, KeyEventArgs e)
        {
            // Suppresses space and every key code at or above Keys.A except NumPad0 to NumPad9. So
            // 'A' (65) is blocked, while top-row '5' (53), NumPad5 (101), Back and the arrow keys
            // pass because they are below 65 or on the keypad.
            if (e.KeyValue == (int)Keys.Space || e.KeyValue >= (int)Keys.A && (e.KeyValue < (int)Keys.NumPad0 || e.KeyValue > (int)Keys.NumPad9))
            {
                e.SuppressKeyPress = true;
            }
            else
            {
                buttonTweaksApply.Enabled = true;
                buttonTweaksDismiss.Enabled = true;
            }

        }


        /***************button handlers*****************************/
        private void buttonServices_Click(object sender, EventArgs e)
        {
            // Both service buttons share this handler; the sender picks the direction and the
            // source tree.
            bool disable = sender == buttonStopAndDisableServices;
            TreeView tv = disable ? treeView1 : treeView2;
            List<TreeNode> nodes = new List<TreeNode>();
            // Collects the checked children only; the root's own check state is ignored.
            foreach (TreeNode node in tv.Nodes[0].Nodes)
            {
                if (node.Checked)
                {
                    nodes.Add(node);
                }
            }
            //one batch at a time: the nodes of a running batch are still checked
            if (nodes.Count == 0 || threadsRunning != 0)
            {
                return;
            }
            //stays open while the workers run
            ServiceManager.OpenSCM();
            // totalTasks is set before any thread starts, so UpdateProgressBar never divides by a
            // stale or zero count during this batch.
            totalTasks = nodes.Count;
            status.Text = disable ? "Stopping and disabling services..." : "Starting and enabling services...";
            foreach (TreeNode node in nodes)
            {
                // One new thread per service, with no pool or limit. threadsRunning rises before
                // each start, so it can't reach zero while threads of the batch are still being
                // launched.
                threadsRunning++;
                // The node's current text, suffix included, goes with the service so FlagNode and
                // TransferNode can find the same node again.
                new Thread(ServiceWorker).Start(new ThreadDataServiceAction(this, new Service(node.Text, (string)node.Tag), disable));
            }
        }

        //worker thread: one service
        static unsafe void ServiceWorker(object data)
        {
            // Runs one service change off the UI thread. Every UI update goes through Invoke,
            // which blocks this thread until the UI thread has run it, so the updates for one
            // service happen in order.
            ThreadDataServiceAction action = (ThreadDataServiceAction)data;
            Service service = (Service)action.service;
            action.form.Invoke(new SafeFlagNode(FlagNode), service.text, action.disable);
            // Same marshalling as in RefreshTreeViews: a UTF-16 copy passed as a char pointer and
            // freed right after the call.
            IntPtr serviceName = Marshal.StringToHGlobalUni(service.serviceName);
            uint errorMsg = action.disable
                ? ServiceManager.StopAndDisableService((char*)serviceName.ToPointer())
                : ServiceManager.StartAndEnableService((char*)serviceName.ToPointer());
            Marshal.FreeHGlobal(serviceName);
            if (errorMsg != 0)
            {
                action.form.Invoke(new SafeStatusChange(ChangeStatusText), "Could not change " + service.text);
                // Example: code 0x041D is formatted with "X4" as "Error 0x041D".
                action.form.Invoke(new SafeDebugChange(ChangeDebugText), "Error 0x" + errorMsg.ToString("X4"));
            }
            // TransferNode decrements threadsRunning before UpdateProgressBar reads it, which the
            // progress percentage depends on.
            action.form.Invoke(new SafeTransferNode(TransferNode), service.text, action.disable, errorMsg);
            action.form.Invoke(new SafeMethodCaller(UpdateProgressBar));
        }

        /// <summary>
        /// Asks first, with No as the default button, then forces the log off.
        /// </summary>
        private void buttonLogOff_Click(object sender, EventArgs e)
        {
            DialogResult dr = MessageBox.Show("Do you really want to log off?", "Confirmation Needed", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
            if (dr == DialogResult.Yes)
            {
                NativeMethods.ExitWindowsEx(EWX_LOGOFF | EWX_FORCE, 0);
            }

        }

        /// <summary>
        /// Asks first, with No as the default button, then requests a restart without the force
        /// flag.
        /// </summary>
        private void buttonRestart_Click(object sender, EventArgs e)
        {
            DialogResult dr = MessageBox.Show("Do you really want to restart?", "Confirmation Needed", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
            if (dr == DialogResult.Yes)
            {
                NativeMethods.ExitWindowsEx(EWX_REBOOT, 0);
            }
        }

        private void comboBoxVisualEffectsPreset_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            switch (cb.SelectedIndex)
            {
                //performance
                case 0:
                    break;
                //recommended
                case 1:
                    break;
                //quality
                case 2:
                    break;
            }
            buttonTweaksApply.Enabled = true;
            buttonTweaksDismiss.Enabled = true;
        }

        /// <summary>
        /// Unlike the combo box handler, this ignores disableEvents, which is why Form1_Load turns
        /// both buttons off again after filling the list.
        /// </summary>
        private void checkedListBoxVisualEffects_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            buttonTweaksApply.Enabled = true;
            buttonTweaksDismiss.Enabled = true;
        }

        /// <summary>
        /// Wired to the TextChanged event of every combo box on the Tweaks tab, not just
        /// AutoEndTasks; the guard keeps Form1_Load's SelectedIndex assignments from enabling Apply
        /// and Dismiss.
        /// </summary>
        private void comboBoxAutoEndTasks_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!disableEvents)
            {
                buttonTweaksApply.Enabled = true;
                buttonTweaksDismiss.Enabled = true;
            }
        }

        /// <summary>
        /// Copies the current control values into td, which becomes the baseline that Apply
        /// compares against and Dismiss restores.
        /// </summary>
        private void SaveTweaksData()
        {
            td.menuShowDelay = textBoxMenuShowDelay.Text;
            td.programHistory = textBoxRecentProgramHistory.Text;
            td.jumplistHistory = textBoxJumplistHistory.Text;
            td.multibootTimeout = textBoxMultibootTimeout.Text;
            td.killAppTimeout = textBoxWaitToKillAppTimeout.Text;
            td.killServiceTimeout = textBoxWaitToKillServiceTimeout.Text;
            td.hungAppTimeout = textboxHungAppTimeout.Text;
            td.autoEndTasks = comboBoxAutoEndTasks.SelectedIndex;
            td.uac = comboBoxUserAccessControl.SelectedIndex;
            td.adminPrompt = comboBoxConsentPromptAdmin.SelectedIndex;
            // One flag per checklist item, indexed like the list rather than like
            // visualEffectsPairs.
            td.visualTweaks = new bool[checkedListBoxVisualEffects.Items.Count];
            for (int i = 0; i < checkedListBoxVisualEffects.Items.Count; i++)
            {
                td.visualTweaks[i] = checkedListBoxVisualEffects.GetItemChecked(i);
            }
        }
        /// <summary>
        /// Applies the startup list synchronously. Registry entries move between Run and
        /// RunDisabled, and file entries move between a startup folder and its " Disabled" sibling.
        /// Each entry is changed only when its checkbox disagrees with where it currently lives.
        /// </summary>
        private void buttonStartupApply_Click(object sender, EventArgs e)
        {
            ListViewItem li;
            string filename, fullpath;
            string path1, path2;
            status.Text = "Applying startup changes...";
            toolStripProgressBar1.Value = 0;
            
            
            // With no items, the loop doesn't run, so the 100 / count step below is never reached
            // with count 0.
            int count = listViewStartup.Items.Count;
            for (int i = 0; i < count; i++)
            {
                li = listViewStartup.Items[i];
                fullpath = li.SubItems[2].Text;
                filename = li.SubItems[4].Text;

                // Groups 0 and 1 are the registry groups, and the header text decides the root, so
                // renaming a header away from "User" would send current-user entries to local
                // machine.
                if (li.Group == listViewStartup.Groups[0] || li.Group == listViewStartup.Groups[1])
                {
                    int regRoot = 0;
                    string regValue;
                    if (li.Group.Header.Contains("User"))
                    {
                        regRoot = 1;
                    }

                    // Presence under Run is what counts as enabled; ReadRegValue's message begins
                    // "Error - No Such Key", so that prefix covers both a missing key and a
                    // missing value.
                    regValue = ReadRegValue(regStartupRunPath, filename, regRoot);
                    //not disabled previously
                    if (li.Checked)
                    {
                        //no key: just disabled
                        if (regValue.StartsWith("Error - No Such Key"))
                        {
                            // Re-enabling writes the Path column back under Run, keeping the DWORD
                            // kind if a value of that name exists, then drops the copy under
                            // RunDisabled.
                            regValue = SetRegValue(regStartupRunPath, filename, regRoot, fullpath, true);

                            //delete disabled key
                            regValue = RemoveRegValue(regStartupRunPath+"Disabled", filename, regRoot);

                            li.Checked = true;
                        }
                    }
                    //disabled previously
                    else
                    {
                        //no error: the program is enabled
                        if (!regValue.StartsWith("Error - No Such Key"))
                        {
                            // Disabling first writes the copy under RunDisabled and then deletes
                            // the value from Run, so the entry stays listed in at least one key.
                            regValue = SetRegValue(regStartupRunPath+"Disabled", filename, regRoot, fullpath, true);

                            //delete key
                            regValue = RemoveRegValue(regStartupRunPath, filename, regRoot);

                            li.Checked = false;

                        }

                    }
                }
                else if (li.Group == listViewStartup.Groups[2])
                {
                    // File groups move the entry's own file name (subitem 4), so for a shortcut
                    // the .lnk file moves, not its target.
                    if (li.Checked)
                    {
                        if (!File.Exists(startMenuStartupPath + Path.DirectorySeparatorChar + filename))
                        {
                            path2 = startMenuStartupPath + Path.DirectorySeparatorChar + filename;
                            path1 = startMenuStartupPath + " Disabled" + Path.DirectorySeparatorChar + filename;
                            // Copy with overwrite followed by Delete acts as a move that replaces
                            // any file of that name already in the destination.
                            System.IO.File.Copy(path1, path2, true);
                            File.Delete(path1);
                            li.Checked = true;
                        }

                    }
                    else
                    {
                        if (File.Exists(startMenuStartupPath + Path.DirectorySeparatorChar + filename))
                        {
                            path1 = startMenuStartupPath + Path.DirectorySeparatorChar + filename;
                            path2 = startMenuStartupPath + " Disabled" + Path.DirectorySeparatorChar + filename;
                            // The " Disabled" folder is created on first use; the enable branch
                            // needs no such step because the startup folder itself was read in
                            // Form1_Load.
                            if (!Directory.Exists(startMenuStartupPath + " Disabled"))
                            {
                                Directory.CreateDirectory(startMenuStartupPath + " Disabled");
                            }
                            System.IO.File.Copy(path1, path2, true);
                            File.Delete(path1);
                            li.Checked = false;
                        }

                    }
                }
                else
                {
                    // Group 3, the all-users folder, follows the same steps against
                    // startMenuStartupPathAllUsers.
                    if (li.Checked)
                    {
                        if (!File.Exists(startMenuStartupPathAllUsers + Path.DirectorySeparatorChar + filename))
                        {
                            path2 = startMenuStartupPathAllUsers + Path.DirectorySeparatorChar + filename;
                            path1 = startMenuStartupPathAllUsers + " Disabled" + Path.DirectorySeparatorChar + filename;
                            System.IO.File.Copy(path1, path2, true);
                            File.Delete(path1);
                            li.Checked = true;
                        }

                    }
                    else
                    {
                        if (File.Exists(startMenuStartupPathAllUsers + Path.DirectorySeparatorChar + filename))
                        {
                            path1 = startMenuStartupPathAllUsers + Path.DirectorySeparatorChar + filename;
                            path2 = startMenuStartupPathAllUsers + " Disabled" + Path.DirectorySeparatorChar + filename;
                            if (!Directory.Exists(startMenuStartupPathAllUsers + " Disabled"))
                            {
                                Directory.CreateDirectory(startMenuStartupPathAllUsers + " Disabled");
                            }
                            System.IO.File.Copy(path1, path2, true);
                            File.Delete(path1);
                            li.Checked = false;
                        }
                    }
                }
                // Example: with 3 items each step is 100 / 3 + 1 = 34, so the bar reads 34, 68,
                // then 102, which Increment clamps to the maximum of 100, ending the run.
                toolStripProgressBar1.Increment(100 / count + 1);
                if (toolStripProgressBar1.Value >= 100)
                {
                    status.Text = "Applied startup changes!";
                    buttonStartupApply.Enabled = false;
                    buttonStartupDismiss.Enabled = false;                    
                }

            }
        }

        /// <summary>
        /// Enables the startup buttons only for user changes: not during loading, and not while the
        /// list lacks focus.
        /// </summary>
        private void listViewStartup_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (!disableEvents)
            {
                if (startuplistFocused)
                {
                    buttonStartupApply.Enabled = true;
                    buttonStartupDismiss.Enabled = true;
                }
            }
        }

        private void listViewStartup_Enter(object sender, EventArgs e)
        {
            startuplistFocused = true;
        }

        private void listViewStartup_Leave(object sender, EventArgs e)
        {
            startuplistFocused = false;
        }

        /// <summary>
        /// The snapshot is taken on entering the Tweaks tab, which is the only tab holding Apply
        /// and Dismiss, so td is filled before either can be used. The check relies on the tab text
        /// being exactly "Tweaks".
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            TabControl tc = (TabControl)sender;

            //unapplied changes keep the saved values
            if (tc.SelectedTab.Text == "Tweaks" && !buttonTweaksApply.Enabled)
            {
                SaveTweaksData();
            }
        }

        /// <summary>
        /// Writes the changed tweaks to the registry and the system, then makes the new values the
        /// baseline.
        /// </summary>
        private void buttonApplyTweaks_Click(object sender, EventArgs e)
        {
            //td's values in the order of regDataFieldPairs
            string[] saved = { td.menuShowDelay, td.programHistory, td.jumplistHistory,
                td.killAppTimeout, td.killServiceTimeout, td.hungAppTimeout,
                td.autoEndTasks.ToString(), td.uac.ToString(), td.adminPrompt.ToString() };
            string notApplied = null;
            for (int i = 0; i < regDataFieldPairs.Length && regDataFieldPairs[i] != null; i++)
            {
                RegDataFieldPair pair = (RegDataFieldPair)regDataFieldPairs[i];
                Control field = (Control)pair.obj;
                string[] tag = ((string)field.Tag).Split('=', ':');
                // Combo boxes are written as their index, so "Disabled" or "False" writes "0" and
                // the second choice writes "1".
                string value = pair.type == 0 ? field.Text : ((ComboBox)field).SelectedIndex.ToString();
                // Skips unchanged values, empty text boxes, and combo boxes with no selection
                // (index -1).
                if (value != saved[i] && value != "" && value != "-1")
                {
                    // Example: MenuShowDelay saved as "400" and now "100" calls SetRegValue with
                    // root 1, that Tag's key path, "MenuShowDelay" and "100"; an existing DWORD
                    // stays a DWORD.
                    string result = SetRegValue(tag[1], tag[2], int.Parse(tag[0]), value, true);
                    if (result != "Success")
                    {
                        // Only the last failure is kept for the status text, while the debug label
                        // shows that failure's error text.
                        notApplied = "Could not change " + tag[2];
                        debug.Text = result;
                    }
                }
            }
            // item counts only the pairs the OS supports, so it stays aligned with both the
            // checklist and td.visualTweaks.
            for (int i = 0, item = 0; i < visualEffectsPairs.Length && visualEffectsPairs[i] != null; i++)
            {
                SystemParametersInfoPair pair = (SystemParametersInfoPair)visualEffectsPairs[i];
                if (OSVersionAtLeast(pair.minOSMajorVersion, pair.minOSMinorVersion))
                {
                    if (checkedListBoxVisualEffects.GetItemChecked(item) != td.visualTweaks[item])
                    {
                        SetVisualEffect(pair, checkedListBoxVisualEffects.GetItemChecked(item));
                    }
                    item++;
                }
            }
            // Applied values become the new baseline for later comparisons.
            SaveTweaksData();
            buttonTweaksApply.Enabled = false;
            buttonTweaksDismiss.Enabled = false;
            // Log Off and Restart become available once tweaks have been written, because the
            // purple settings only take effect after a relog or restart.
            buttonLogOff.Enabled = true;
            buttonRestart.Enabled = true;
            status.Text = notApplied ?? "Applied tweaks!";
        }

        //the get writes a BOOL, or ANIMATIONINFO {cbSize, iMinAnimate} for the special pair
        private unsafe bool GetVisualEffect(SystemParametersInfoPair pair)
        {
            // Example: for the special pair, buffer[0] is set to 8, the byte size of two ints,
            // uiParam is 8, and the answer is read from buffer[1]. Otherwise, uiParam is 0 and the
            // BOOL lands in buffer[0]. fWinIni is 0, so nothing is written back.
            int* buffer = stackalloc int[2];
            buffer[0] = pair.special ? 8 : 0;
            buffer[1] = 0;
            NativeMethods.SystemParametersInfoW((uint)pair.get, pair.special ? 8u : 0u, buffer, 0u);
            return buffer[pair.special ? 1 : 0] != 0;
        }

        //param 1: the BOOL as pvParam, param 0: as uiParam; SPIF_UPDATEINIFILE | SPIF_SENDCHANGE
        private unsafe void SetVisualEffect(SystemParametersInfoPair pair, bool enable)
        {
            // animationInfo[1] holds the new 0 or 1 in every branch; only the special branch also
            // uses animationInfo[0] as the size field.
            int* animationInfo = stackalloc int[2];
            animationInfo[0] = 8;
            animationInfo[1] = enable ? 1 : 0;
            if (pair.special)
            {
                NativeMethods.SystemParametersInfoW((uint)pair.set, 8u, animationInfo, 3u);
            }
            else if (pair.param == 1)
            {
                // The int is cast straight to void*, so the pointer value itself is 0 or 1, not an
                // address.
                NativeMethods.SystemParametersInfoW((uint)pair.set, 0u, (void*)animationInfo[1], 3u);
            }
            else
            {
                NativeMethods.SystemParametersInfoW((uint)pair.set, (uint)animationInfo[1], null, 3u);
            }
        }

        /// <summary>
        /// Restores every Tweaks control from td, including the checklist states; only Dismiss is
        /// switched off here.
        /// </summary>
        private void buttonTweaksDismiss_Click(object sender, EventArgs e)
        {

            textBoxMenuShowDelay.Text = td.menuShowDelay;
            textBoxRecentProgramHistory.Text = td.programHistory;
            textBoxJumplistHistory.Text = td.jumplistHistory;
            textBoxMultibootTimeout.Text = td.multibootTimeout;
            textBoxWaitToKillAppTimeout.Text = td.killAppTimeout;
            textBoxWaitToKillServiceTimeout.Text = td.killServiceTimeout;
            textboxHungAppTimeout.Text = td.hungAppTimeout;
            comboBoxAutoEndTasks.SelectedIndex = td.autoEndTasks;
            comboBoxUserAccessControl.SelectedIndex = td.uac;
            comboBoxConsentPromptAdmin.SelectedIndex = td.adminPrompt;
            // Relies on td.visualTweaks having one flag per checklist item, which holds because
            // the list is filled only once, in Form1_Load.
            for (int i = 0; i < checkedListBoxVisualEffects.Items.Count; i++)
            {
                checkedListBoxVisualEffects.SetItemChecked(i, td.visualTweaks[i]);
            }
            buttonTweaksDismiss.Enabled = false;
        }
    }
}
