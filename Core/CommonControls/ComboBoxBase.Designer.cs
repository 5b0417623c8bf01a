using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls {
  using Com.Pelvitia.PC.MediaSurfing.CommonControls;

  public partial class ComboBoxBase : System.Windows.Forms.UserControl {
    private Com.Pelvitia.PC.MediaSurfing.CommonControls.FrameTextBox m_textBox;
    private StateImageButton m_button;
    private System.ComponentModel.Container components;

    private void dispose_components() {
      if(components != null) {
        ((System.IDisposable)components).Dispose();
      }
    }

    private void InitializeComponent() {
      m_button = new StateImageButton();
      m_textBox = new Com.Pelvitia.PC.MediaSurfing.CommonControls.FrameTextBox();
      this.SuspendLayout();

      // 
      // m_button
      // 
      this.m_button.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      this.m_button.DisabledImage = null;
      this.m_button.FocusedImage = null;
      this.m_button.Location = new System.Drawing.Point(120, 0);
      this.m_button.MouseOnImage = null;
      this.m_button.Name = "m_button";
      this.m_button.NormalImage = null;
      this.m_button.PushImage = null;
      this.m_button.Size = new System.Drawing.Size(24, 19);
      this.m_button.TabIndex = 1;
      this.m_button.Text = "▼";
      this.m_button.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseDown);
      // 
      // m_textBox
      // 
      this.m_textBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.m_textBox.Location = new System.Drawing.Point(0, 0);
      this.m_textBox.Name = "m_textBox";
      this.m_textBox.ReadOnly = false;
      this.m_textBox.Size = new System.Drawing.Size(120, 19);
      this.m_textBox.TabIndex = 0;
      this.m_textBox.Font = new System.Drawing.Font("MS UI Gothic", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.m_textBox.TextLocationLeft = 8;
      this.m_textBox.TextWidth = 108;
      this.m_textBox.TextChange += new System.EventHandler(OnTextChange);
      this.m_textBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseDown);
      this.Controls.Add(this.m_textBox);
      this.Controls.Add(this.m_button);
      this.Name = "ComboBoxBase";
      this.Size = new System.Drawing.Size(144, 19);
      this.ResumeLayout(false);
    }
  }
}

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls {
  using Com.Pelvitia.PC.MediaSurfing.CommonControls;

  public partial class ComboBoxBase : System.Windows.Forms.UserControl {
    /// <summary>XgXV𔭐the ValueChangedڸެĴı
    /// </summary>
    public event ComboBoxValueChanged ValueChanged;

    /// <summary>ComboBoxBaseޗp e(ValueChanged)oB
    /// </summary>
    protected void raise_ValueChanged(object sender, EventArgs e) {
      ComboBoxValueChanged handler = ValueChanged;
      if(handler != null) {
        handler(sender, e);
      }
    }
  }
}

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls {
  
  using Com.Pelvitia.PC.MediaSurfing.CommonControls;

  public partial class ComboBoxBase : System.Windows.Forms.UserControl {

    #region 
    protected ComboBoxListBase m_ListBox;
    protected string[] m_strItemData;
    protected int[] m_iSelItemIndex;
    #endregion

    public ComboBoxBase() {
      bool createSuccessful = false;
      try {
        InitializeComponent();

        m_ListBox = CreateListBox();
        if(m_ListBox != null) {
          m_ListBox.Deactivate += new System.EventHandler(OnDeactivate);
        }

        this.DropDownWidth = this.Width;
        createSuccessful = true;
      }
      finally {
        if(!createSuccessful) {
          base.Dispose(true);
        }
      }
    }

    /// <summary>`ImeB
    /// </summary>
    public void AddItems(string[] strItems) {
      int start = m_strItemData == null ? 0 : m_strItemData.Length;
      Array.Resize(ref m_strItemData, start + strItems.Length);
      strItems.CopyTo(m_strItemData, start);
      for(int Index = 0; Index < strItems.Length; ++Index) {
        m_ListBox.Add(strItems[Index]);
      }
    }

    /// <summary>`Im
    public void AddItem(string strItem) {
      string[] addItem;
      if(m_strItemData != null) {
        addItem = new string[m_strItemData.Length + 1];
        m_strItemData.CopyTo(addItem, 0);
      }
      else {
        addItem = new string[1];
      }
      addItem[addItem.Length - 1] = strItem;
      m_strItemData = addItem;
      m_ListBox.Add(strItem);
    }

    /// <summary>
    /// wX[h3ToǁA̍šI̎uԂB
    /// ܂A^Xof CItem񒆂Ƀp^[}bNSԂȂ-1B
    /// </summary>
    /// <param name="findStr">}bNp̕</param>
    public int FindString(string findStr) {
      return m_ListBox.FindString(findStr);
    }

    /// <summary>
    /// IꂽACeuWQƎзB
    /// </summary>
    [Browsable(false)]
    public int[] SelectedIndeices {
      get {
        return m_iSelItemIndex;
      }
    }

    /// <summary>
    /// IꂽACeuWQƎзB
    /// </summary>
    [Browsable(false)]
    public int SelectedIndex {
      get {
        return m_iSelItemIndex[0];
      }
      set {
        //XgIz[ŮőIĂItem
        m_iSelItemIndex = new int[] { value };

        //X^Xő I
        m_ListBox.SelectedIndex = value;

        //N^XeLXgɏ󔒂wi̐ݒB
        if(value >= 0) {
          string[] strItems = m_strItemData;
          if(strItems != null && strItems.Length > 0) {
            this.EditText = strItems[value];
            return;
          }
        }

        this.EditText = string.Empty;
      }
    }

    /// <summary>
    /// N^XeLXgǵݏ݉\ǂԂݒ肷܂B
    /// TextReadOnlyv݂tɂƎм܂B
    /// </summary>
    public string EditText {
      get {
        return m_textBox.Text;
      }
      set {
        m_textBox.Text = value;
      }
    }

    /// <summary>
    /// eLXgǾڀǵݏ݉`v[eB
    /// True : Ǥi
    /// False : ݸËi
    /// </summary>
    public bool EditReadOnly {
      get {
        return m_textBox.ReadOnly;
      }
      set {
        m_textBox.ReadOnly = value;
      }
    }

    bool m_canEditNoSelection = false;
    /// <summary>
    /// Xgor2ɂĂۂ̎i͗LɂA
    /// Xg1̂sɂő邩ǂݒ肷ܷB
    /// EditReadOnlyĢ邢(Xs)͖̎Øv
    /// Xgors2L(Xfm)̎C͗LB
    /// trueDEͤFsɂʃʕݒ肵ĂĂ
    /// Ѐ݃倢̂肭݂B
    /// </summary>
    public bool CanEditNoSelection {
      get {
        return m_canEditNoSelection;
      }
      set {
        m_canEditNoSelection = value;
      }
    }

    /// <summary>
    /// lدޭ݂EZOϰ݂vB
    /// </summary>
    public int EditMaxLength {
      get {
        return this.m_textBox.MaxLength;
      }
      set {
        this.m_textBox.MaxLength = value;
      }
    }

    /// <summary>
    /// X^Xɂlвݒ肷܂B
    /// </summary>
    public int DropDownWidth {
      get {
        return this.m_ListBox.Width;
      }
      set {
        this.m_ListBox.Width = value;
      }
    }

    /// <summary>
    /// ޯ݂ēɎ߰ނɂĕ\ۂƂ̃Ap^[}bNObNX^\̍śArbgChXԂ
    /// </summary>
    public int MaxDropDownItems {
      get {
        return this.m_ListBox.MaxShowItems;
      }
      set {
        this.m_ListBox.MaxShowItems = value;
      }
    }

    #region C[WXe[^X
    /// <summary>v
    /// </summary>
    public System.Drawing.Image NormalImage {
      get {
        return this.m_button.NormalImage;
      }
      set {
        if(value != null) {
          this.m_button.Size = value.Size;
          this.m_button.Location = new Point(this.Width - value.Width, 0);
          this.m_textBox.Width = this.Width - value.Width;
        }

        this.m_button.NormalImage = value;
      }
    }

    /// <summary>
    /// }EXN[8
    /// </summary>
    public System.Drawing.Image PushImage {
      get {
        return this.m_button.PushImage;
      }
      set {
        this.m_button.PushImage = value;
      }
    }

    /// <summary>}EXLv
    /// </summary>
    public System.Drawing.Image MouseOnImage {
      get {
        return this.m_button.MouseOnImage;
      }
      set {
        this.m_button.MouseOnImage = value;
      }
    }

    /// <summary>tH[JXv
    /// </summary>
    public System.Drawing.Image FocusedImage {
      get {
        return this.m_button.FocusedImage;
      }
      set {
        this.m_button.FocusedImage = value;
      }
    }

    public System.Drawing.Image DisabledImage {
      get {
        return this.m_button.DisabledImage;
      }
      set {
        this.m_button.DisabledImage = value;
      }
    }

    /// <summary>̔wiFݒ肵܂B
    /// </summary>
    public System.Drawing.Color ButtonBackColor {
      get {
        return this.m_button.BackColor;
      }
      set {
        this.m_button.BackColor = value;
      }
    }

    /// <summary>eLXgwỉʂݒ肵܂B
    /// </summary>
    public System.Drawing.Image TextBoxBackImage {
      get {
        return this.m_textBox.BackgroundImage;
      }
      set {
        this.m_textBox.BackgroundImage = value;
      }
    }

    /// <summary>fBXvCĂfBGuݒ肵܂B
    /// </summary>
    public System.Drawing.Font TextBoxFont {
      get {
        return this.m_textBox.TextFont;
      }
      set {
        this.m_textBox.TextFont = value;
        this.m_ListBox.TextFont = value;
      }
    }

    /// <summary>fBXvCĂfvIuWFݒ肵܂B
    /// </summary>
    public System.Drawing.Color TextColor {
      get {
        return this.m_textBox.TextColor;
      }
      set {
        this.m_textBox.TextColor = value;
        this.m_ListBox.TextColor = value;
      }
    }

    /// <summary>fBXvCĂfʒuC
    /// </summary>
    public int TextLocationLeft {
      get {
        return this.m_textBox.TextLocationLeft;
      }
      set {
        this.m_textBox.TextLocationLeft = value;
      }
    }

    /// <summary>fBXvCĂfj
    /// </summary>
    public int TextWidth {
      get {
        return this.m_textBox.TextWidth;
      }
      set {
        this.m_textBox.TextWidth = value;
      }
    }

    #endregion

    #region 늘C
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] System.Boolean disposing) {
      if(disposing) {
        try {
          dispose_components();
        }
        finally {
          base.Dispose(disposing);
        }
      }
      else {
        base.Dispose(disposing);
      }
    }

    /// <summary>CnϐFݸ
    /// </summary>
    protected virtual ComboBoxListBase CreateListBox() {
      return null;
    }

    /// <summary>
    /// Xfm֌tH[US
    /// </summary>
    protected virtual void SetFocusOnListBox() {
      if(m_ListBox.Visible == false) {
        //ql
        Point ptWin = this.m_textBox.Location;
        Point ptPubWin = this.PointToScreen(ptWin);
        ptPubWin.Y += this.m_textBox.Height;
        m_ListBox.Location = ptPubWin;
        m_ListBox.Visible = true;
      }
      else {
        SetEditText();
        m_ListBox.Visible = false;
      }
    }

    /// <summary>fBg{bNX
    /// </summary>
    protected virtual void SetEditText() {

    }

    /// <summary>
    /// ValueChangedi
    /// </summary>
    protected virtual void OnValueChanged(EventArgs eventArg) {
      raise_ValueChanged(this, eventArg);
    }
    #endregion

    private void OnDeactivate(object sender, EventArgs e) {
      if(m_ListBox.Visible) {
        m_ListBox.Visible = false;
        SetEditText();
      }
    }

    private void OnControlMouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
      if(this.EditReadOnly || sender != this.m_textBox || m_ListBox.Visible) {
        SetFocusOnListBox();
      }
    }

    private void OnTextChange(object sender, EventArgs e) {
      if(m_canEditNoSelection) {
        int[] selectIndex = m_ListBox.GetSelectIndex();
        if(selectIndex != null && selectIndex.Length > 0) {
          m_textBox.ReadOnly = true;
        }
        else {
          m_textBox.ReadOnly = false;
        }
      }
      OnValueChanged(EventArgs.Empty);
    }
  }
}
