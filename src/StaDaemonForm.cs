/*
 * Shows a small always-on-top window with one action button and a File/Option menu, and turns user
 * actions into events (start operation, backup, restore, auto-start toggle) that an owner
 * subscribes to. It also raises SessionEnding when Windows asks to end the session, and minimizes
 * or restores itself on two application-defined window messages. Await and Resume swap the caption
 * and button text and lock or unlock the menus around a long operation. SetupForDesktop and
 * SetupForBuiltIn decide which menu items are usable for each mode. Static helpers flatten an
 * exception's inner-exception chain into text for message boxes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using Microsoft.Win32;
using Agilent.B1500.Nls;
using Agilent.B1500.Renovation;

namespace Agilent.B1500.StaDaemon
{
/// <summary>
/// Summary description for StaDaemonForm
/// </summary>
public class StaDaemonForm : System.Windows.Forms.Form
{
    //--------------------------------------------------
    // public attributes
    //
    public event EventHandler StaOperationSelected = new EventHandler(Fallback);
    /// <summary>
    /// Each event starts with the empty Fallback handler, so raising it with no subscriber does not
    /// throw NullReferenceException.
    /// </summary>
    public event EventHandler SessionEnding = new EventHandler(Fallback);
    public event EventHandler BackupDatabaseSelected = new EventHandler(Fallback);
    public event EventHandler RestoreDatabaseSelected = new EventHandler(Fallback);
    public event EventHandler MenuAutoStartClicked = new EventHandler(Fallback);
    
    /// <summary>
    /// Windows sends this message to ask whether the session may end.
    /// </summary>
    private const int WM_QUERYENDSESSION = 0x0011;
    /// <summary>
    /// 32768 is 0x8000, the start of the range Windows reserves for application-defined messages.
    /// </summary>
    private const int WM_APP = 32768;
    /// <summary>
    /// WndProc listens for WM_APP + this value, and for the next value, FLEXGUI_IDLE.
    /// </summary>
    private const int FLEXGUI_RUNNING = 4535;
    private const int FLEXGUI_IDLE = FLEXGUI_RUNNING + 1;

    /// <summary>
    /// Caption fixed at construction; Resume restores it after Await has replaced it.
    /// </summary>
    private readonly string title;
    
    #region Contained forms
    private GpibConfigurationForm gpibConfigurationForm;

    /// <summary>
    /// One instance is created in the constructor and reused for every ShowDialog from the menu, so
    /// settings on it persist between openings.
    /// </summary>
    public GpibConfigurationForm GpibConfigurationForm
    {
        get
        {
            return gpibConfigurationForm;
        }
    }

    private DepotLocationForm depotLocationForm;

    public DepotLocationForm DepotLocationForm
    {
        get
        {
            return depotLocationForm;
        }
    }
    #endregion
    
    //--------------------------------------------------
    // constructor
    //
    public StaDaemonForm()
        : this( null )
    {
    }

    public StaDaemonForm( string title )
    {
        // A null title falls back to Default.Title ("B1500A").
        this.title = title==null ? Default.Title : title;
        
        //
        // Required for Windows Form Designer support
        //
        InitializeComponent();
        
        this.Text = this.title;
        buttonStaOperation.Text = Default.StaOperation;
        // The dialogs are created once here, after InitializeComponent, and live as long as the
        // form.
        gpibConfigurationForm = new GpibConfigurationForm();
        depotLocationForm = new DepotLocationForm();
    }

    public bool AutoStartChecked
    {
        get
        {
            // The getter reads the menu state directly without marshalling to the UI thread.
            return menuAutoStart.Checked;
        }
        set
        {
            // Called from another thread, the setter uses Invoke, which blocks until the UI thread
            // has applied the check mark.
            if ( this.InvokeRequired )
            {
                this.Invoke( new SetStatusMethod( SetAutoStartMenuChecked ), new object[]{ value } );
            }
            else
            {
                SetAutoStartMenuChecked( value );
            }
        }
    }

    /// <summary>
    /// Delegate type needed to pass SetAutoStartMenuChecked to Control.Invoke.
    /// </summary>
    private delegate void SetStatusMethod( bool status );
    
    //--------------------------------------------------
    // public method
    //

    public delegate void Awaiting( string title, string operation );

    /// <summary>
    /// Disables each top-level menu (File and Option), which makes every submenu unreachable, and
    /// hides the title-bar buttons so the window cannot be closed mid-operation. A null argument
    /// keeps the default, e.g. Await(null, "Stopping") keeps the stored title and shows "Stopping"
    /// on the button.
    /// </summary>
    public void Await( string title, string operation )
    {
        foreach ( MenuItem item in mainMenu.MenuItems )
        {
            item.Enabled = false;
        }
        
        this.Text = ( title==null ) ? this.title : title;
        buttonStaOperation.Text = ( operation==null ) ? Default.StaOperation : operation;
        
        this.ControlBox = false;
    }
        

    /// <summary>
    /// Undoes Await. Submenu Enabled states were not changed by Await, so the choices made by
    /// SetupForDesktop or SetupForBuiltIn still hold afterwards.
    /// </summary>
    public void Resume()
    {
        foreach ( MenuItem item in mainMenu.MenuItems )
        {
            item.Enabled = true;
        }
        
        this.Text = title;
        buttonStaOperation.Text = Default.StaOperation;
        this.ControlBox = true;
    }
    
    // for Desktop
    public void SetupForDesktop( bool autoStart )
    {
        // Desktop mode offers the execution-mode and move-database dialogs but greys out
        // auto-start; the check mark still reflects the argument.
        menuOption.Enabled = true;
        menuGpibConfiguration.Enabled = true;
        menuAutoStart.Enabled = false;
        menuDatabase.Enabled = true;
        menuDatabaseBackup.Enabled = true;
        menuDatabaseRestore.Enabled = true;
        menuDepotLocation.Enabled = true;
        AutoStartChecked = autoStart;
        
        // Equal minimum and maximum sizes lock the window at 200×120.
        this.MinimumSize = new System.Drawing.Size( 200, 120 );
        this.MaximumSize = new System.Drawing.Size( 200, 120 );
        this.Size = new System.Drawing.Size( 200, 120 );
    }

    // for built-in
    public void SetupForBuiltIn( bool autoStart )
    {
        // Built-in mode hides the execution-mode and move-database dialogs and lets the user
        // toggle auto-start.
        menuOption.Enabled = true;
        menuGpibConfiguration.Enabled = false;
        menuAutoStart.Enabled = true;
        menuDatabase.Enabled = true;
        menuDatabaseBackup.Enabled = true;
        menuDatabaseRestore.Enabled = true;
        menuDepotLocation.Enabled = false;
        AutoStartChecked = autoStart;
        // With auto-start the window starts minimized and out of the taskbar.
        PrepareWindowState( autoStart );
    }
    
    public void EnableDepotLocationSetup()
    {
        // Move-database sits under the Database menu, so it only shows as usable while
        // menuDatabase is enabled.
        menuDepotLocation.Enabled = true;
    }
    
    public void DisableDepotLocationSetup()
    {
        menuDepotLocation.Enabled = false;
    }

    /// <summary>
    /// Shows a modal box owned by this form; the caption is "Message ID: n" and the text includes
    /// every inner exception.
    /// </summary>
    public void Notify( NlsException e )
    {
        MessageBox.Show( this, CatenateMessages(e), FormatCaption(e) );
    }
    
    public void Notify( SystemException e, string title )
    {
        MessageBox.Show( this, CatenateMessages(e), title );
    }
    
    /// <summary>
    /// Static versions show an unowned message box, usable without a form instance.
    /// </summary>
    public static void Post( NlsException e )
    {
        Post( CatenateMessages(e), FormatCaption(e) );
    }
    
    public static void Post( SystemException e, string title )
    {
        Post( CatenateMessages(e), title );
    }
    
    public static void Post( string message, string title )
    {
        MessageBox.Show( message, title );
    }
    
    //--------------------------------------------------
    // protected method
    //
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        // components holds the MainMenu, so disposing it releases the menu too.
        if ( disposing )
        {
            if ( components != null )
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }

    /// <summary>
    /// Every message, including the ones handled here, still goes on to base.WndProc.
    /// </summary>
    protected override void WndProc( ref Message message )
    {
        switch ( message.Msg )
        {
        case WM_QUERYENDSESSION:
            // Subscribers run synchronously before the reply is set, so they finish their shutdown
            // work while Windows waits.
            SessionEnding( this, EventArgs.Empty );
            // A non-zero result tells Windows the session may end.
            message.Result = (IntPtr) 1;
            break;
            
        // On the "running" message the form minimizes; on the "idle" message (one higher) it
        // returns to normal size.
        case WM_APP + FLEXGUI_RUNNING:
            WindowState = System.Windows.Forms.FormWindowState.Minimized;            
            break;
            
        case WM_APP + FLEXGUI_IDLE:
            WindowState = System.Windows.Forms.FormWindowState.Normal;
            break;
        }
        base.WndProc( ref message );
    }
      
    //--------------------------------------------------
    // private
    // 
    #region components
    private System.Windows.Forms.Button buttonStaOperation;
    private System.Windows.Forms.MainMenu mainMenu;
    private System.Windows.Forms.MenuItem menuExit;
    private System.Windows.Forms.MenuItem menuOption;
    private System.Windows.Forms.MenuItem menuGpibConfiguration;
    private System.Windows.Forms.MenuItem menuFile;
    #endregion
    #region additional components
    private System.Windows.Forms.MenuItem menuDatabaseBackup;
    private System.Windows.Forms.MenuItem menuDatabaseRestore;
    private System.Windows.Forms.MenuItem menuDatabase;
    private System.Windows.Forms.MenuItem menuDepotLocation;
    private System.Windows.Forms.MenuItem menuAutoStart;
    /// <summary>
    /// Container for designer-created components; Dispose releases it.
    /// </summary>
    private System.ComponentModel.IContainer components;
    #endregion

    /// <summary>
    /// Builds File &gt; Exit and Option &gt; {Execution Mode, Auto Start, Database &gt; {Backup,
    /// Restore, Move}}, plus a button filling the client area, on a centred, topmost 200×120
    /// window.
    /// </summary>
    private void InitializeComponent()
    {
        #region designer codes
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StaDaemonForm));
        this.buttonStaOperation = new System.Windows.Forms.Button();
        this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
        this.menuFile = new System.Windows.Forms.MenuItem();
        this.menuExit = new System.Windows.Forms.MenuItem();
        this.menuOption = new System.Windows.Forms.MenuItem();
        this.menuGpibConfiguration = new System.Windows.Forms.MenuItem();
        this.menuAutoStart = new System.Windows.Forms.MenuItem();
        this.menuDatabase = new System.Windows.Forms.MenuItem();
        this.menuDatabaseBackup = new System.Windows.Forms.MenuItem();
        this.menuDatabaseRestore = new System.Windows.Forms.MenuItem();
        this.menuDepotLocation = new System.Windows.Forms.MenuItem();
        this.SuspendLayout();

        //
        // buttonStaOperation
        //
        this.buttonStaOperation.Dock = System.Windows.Forms.DockStyle.Fill;
        this.buttonStaOperation.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.buttonStaOperation.Location = new System.Drawing.Point(0, 0);
        this.buttonStaOperation.Name = "buttonStaOperation";
        this.buttonStaOperation.Size = new System.Drawing.Size(192, 45);
        this.buttonStaOperation.TabIndex = 0;
        this.buttonStaOperation.Text = "Start EasyEXPERT";
        this.buttonStaOperation.Click += new System.EventHandler(this.buttonStaOperation_Click);
        //
        // mainMenu
        //
        this.mainMenu.MenuItems.AddRange
                                   (
                                       new System.Windows.Forms.MenuItem[]{this.menuFile,
                                                                           this.menuOption}
                                   );
        //
        // menuFile
        //
        this.menuFile.Index = 0;
        this.menuFile.MenuItems.AddRange
                                 (
                                     new System.Windows.Forms.MenuItem[]{this.menuExit}
                                 );
        this.menuFile.Text = "&File";
        //
        // menuExit
        //
        this.menuExit.Index = 0;
        this.menuExit.Text = "E&xit";
        this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
        //
        // menuOption
        //
        this.menuOption.Index = 1;
        this.menuOption.MenuItems.AddRange
                                   (
                                       new System.Windows.Forms.MenuItem[]{this.menuGpibConfiguration,
                                                                           this.menuAutoStart,
                                                                           this.menuDatabase }
                                   );
        this.menuOption.Text = "&Option";
        //
        // menuGpibConfiguration
        //
        this.menuGpibConfiguration.Index = 0;
        this.menuGpibConfiguration.Text = "Execution &Mode...";
        this.menuGpibConfiguration.Click += new System.EventHandler(this.menuGpibConfiguration_Click);
        //
        // menuAutoStart
        //
        this.menuAutoStart.Index = 1;
        this.menuAutoStart.Text = "&Auto Start of EasyEXPERT";
        this.menuAutoStart.Click += new System.EventHandler(this.menuAutoStart_Click);
        //
        // menuDatabase
        //
        this.menuDatabase.Index = 2;
        this.menuDatabase.MenuItems.AddRange
                                    (
                                       new System.Windows.Forms.MenuItem[]{this.menuDatabaseBackup,
                                                                           this.menuDatabaseRestore,
                                                                           this.menuDepotLocation }
                                    );
        this.menuDatabase.Text = "&EasyEXPERT Database";
        //
        // menuDatabaseBackup
        //
        this.menuDatabaseBackup.Index = 0;
        this.menuDatabaseBackup.Text = "Backup EasyEXPERT Database";
        this.menuDatabaseBackup.Click += new System.EventHandler(this.menuDatabaseBackup_Click);
        //
        // menuDatabaseRestore
        //
        this.menuDatabaseRestore.Index = 1;
        this.menuDatabaseRestore.Text = "Restore EasyEXPERT Database";
        this.menuDatabaseRestore.Click += new System.EventHandler(this.menuDatabaseRestore_Click);
        //
        // menuDepotLocation
        //
        this.menuDepotLocation.Index = 2;
        this.menuDepotLocation.Text = "Move EasyEXPERT Database";
        this.menuDepotLocation.Click += new System.EventHandler(this.menuDepotLocation_Click);
        //
        // StaDaemonForm
        //
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.ClientSize = new System.Drawing.Size(192, 45);
        this.Controls.Add(this.buttonStaOperation);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximumSize = new System.Drawing.Size(200, 120);
        this.Menu = this.mainMenu;
        this.MinimumSize = new System.Drawing.Size(200, 120);
        this.Name = "StaDaemonForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "B1500A";
        this.TopMost = true;
        this.ResumeLayout(false);
        #endregion
    }

    /// <summary>
    /// Rejects null up front, before CatenateAllMessages dereferences it.
    /// </summary>
    public static string CatenateMessages( Exception ex )
    {
        if ( ex==null )
        {
            throw new ArgumentNullException();
        }
        
        string result = CatenateAllMessages( ex );
        return result;
    }
    
    /// <summary>
    /// Walks the chain from outermost to innermost, adding a newline and the splitter row before
    /// each inner message once text exists. Example: outer message "A" with an inner NlsException
    /// of id 12 and text "B" gives "A", a newline, the asterisk row, then "Message ID: 12", a
    /// newline and "B".
    /// </summary>
    private static string CatenateAllMessages( Exception ex )
    {
        string result = FormatMessage( ex );
        
        while ( ex.InnerException != null )
        {
            ex = ex.InnerException;
            // Skips the separator while nothing has been written yet, so an empty outer message
            // does not start the text with a separator.
            if ( result != string.Empty )
            {
                result += Environment.NewLine + splitter;
            }
            result += FormatMessage( ex );
        }
        
        return result;
    }

    /// <summary>
    /// An NlsException contributes its caption line plus its localized text; any other exception
    /// contributes its Message.
    /// </summary>
    private static string FormatMessage( Exception ex )
    {
        string result = string.Empty;
        
        if ( ex is NlsException )
        {
            NlsException nlsEx = (NlsException) ex;
            result = FormatCaption( nlsEx ) + Environment.NewLine + nlsEx.NlsMessage.Value;
        }
        else
        {
            result = ex.Message;
        }
        
        return result;
    }

    /// <summary>
    /// "Message ID: " with the id, or "not assigned" for a message without a valid key.
    /// </summary>
    private static string FormatCaption( NlsException e )
    {
        try
        {
            // Only InvalidNlsMessageKeyException is turned into the fallback caption; any other
            // exception propagates to the caller.
            return "Message ID: " + e.NlsMessage.Id.ToString();
        }
        catch ( InvalidNlsMessageKeyException )
        {
            return "Message ID: not assigned";
        }
    }

    /// <summary>
    /// Runs on the UI thread, either directly or through Invoke from the AutoStartChecked setter.
    /// </summary>
    private void SetAutoStartMenuChecked( bool value )
    {
        menuAutoStart.Checked = value;
    }
    
    /// <summary>
    /// With auto-start on, the window starts minimized and leaves the taskbar; otherwise it appears
    /// normally.
    /// </summary>
    private void PrepareWindowState( bool autoStart )
    {
        if ( autoStart )
        {
            WindowState = FormWindowState.Minimized;
            ShowInTaskbar = false;
        }
        else
        {
            WindowState = FormWindowState.Normal;
            ShowInTaskbar = true;
        }
    }

    //--------------------------------------------------
    // event handler
    // 
    private void buttonStaOperation_Click( object sender, System.EventArgs e )
    {
        // The wait cursor stays while subscribers run synchronously; finally restores the cursor
        // even if a handler throws, and the exception still propagates.
        Cursor.Current = Cursors.WaitCursor;
        try
        {
            StaOperationSelected( this, EventArgs.Empty );
        }
        finally
        {
            Cursor.Current = Cursors.Default;
        }
    }
    
    private void menuExit_Click( object sender, System.EventArgs e )
    {
        Close();
    }
    
    private void menuGpibConfiguration_Click( object sender, System.EventArgs e )
    {
        // The dialog is modal, so this handler returns only after the dialog is closed.
        GpibConfigurationForm.ShowDialog();
    }
    
    private void menuDepotLocation_Click( object sender, System.EventArgs e )
    {
        DepotLocationForm.ShowDialog();
    }

    private void menuDatabaseBackup_Click( object sender, EventArgs e )
    {
        // Backup and restore are carried out entirely by subscribers; the form only raises the
        // events.
        BackupDatabaseSelected( this, EventArgs.Empty );
    }
    
    private void menuDatabaseRestore_Click( object sender, EventArgs e )
    {
        RestoreDatabaseSelected( this, EventArgs.Empty );
    }
    
    private void menuAutoStart_Click( object sender, EventArgs e )
    {
        // Toggles the check mark before raising the event, so subscribers that read
        // AutoStartChecked see the new value.
        menuAutoStart.Checked = ! menuAutoStart.Checked;
        MenuAutoStartClicked( this, EventArgs.Empty );
    }
    
    /// <summary>
    /// A row of asterisks ending in a newline that separates messages in CatenateAllMessages.
    /// </summary>
    private static readonly string splitter = "***********************************************" + Environment.NewLine;

    #region class Default
    /// <summary>
    /// Fallback caption and button text, used by the constructor, Await and Resume.
    /// </summary>
    private class Default
    {
        public const string Title="B1500A";
        public const string StaOperation="Start EasyEXPERT";
    }
    #endregion
    
    /// <summary>
    /// No-op handler used to initialize every event.
    /// </summary>
    private static void Fallback( object sender, EventArgs e )
    {
    }
}
}
