using System.ComponentModel;
using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls {

  public partial class ComboBoxListBase : System.Windows.Forms.Form {
    private System.ComponentModel.Container components;

    private void dispose_components() {
      if(components != null) {
        ((System.IDisposable)components).Dispose();
      }
    }

    #region IZ@[UʉpغܰÛIZ@[ħ
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.MinimumSize = new System.Drawing.Size(1, 1);
      this.Size = new System.Drawing.Size(300, 300);
      this.Text = "ComboBoxListBase";
    }
    #endregion
  }
}

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls {
  public partial class ComboBoxListBase : System.Windows.Forms.Form {
    #region IRXgN^IRXgN^
    public ComboBoxListBase() {
      bool createSuccessful = false;
      try {
        InitializeComponent();
        createSuccessful = true;
      }
      finally {
        if(!createSuccessful) {
          base.Dispose(true);
        }
      }
    }
    #endregion

    #region 
    #region v_p
    private int m_selectedIndex;
    private int m_maxShowItems;
    private Font m_textFont;
    #endregion

    public virtual void Add(string addStr) {

    }

    public virtual int FindString(string findStr) {
      return -1;
    }

    public virtual int[] GetSelectIndex() {
      return null;
    }

    /// <summary>
    /// <ItemIndex
    /// </summary>
    public virtual int SelectedIndex {
      get {
        return this.m_selectedIndex;
      }
      set {
        this.m_selectedIndex = value;
      }
    }

    public virtual int MaxShowItems {
      get {
        return this.m_maxShowItems;
      }
      set {
        this.m_maxShowItems = value;
      }
    }

    public virtual Font TextFont {
      get {
        return this.m_textFont;
      }
      set {
        this.m_textFont = value;
      }
    }

    public virtual Color TextColor {
      get {
        return this.ForeColor;
      }
      set {
        
      }
    }
    #endregion

    protected override void Dispose(bool disposing) {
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
  }
}
