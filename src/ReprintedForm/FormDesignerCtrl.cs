/*
 * Hosts a layout editor for a print form: the assigned IPrintForm's items become movable LightCyan
 * text boxes on the scrollable pnDraw panel, drawn over a picture box that holds the form's scaled
 * background image. PickBox reports the selected text box, whose name and position are copied into
 * a bound SelectedTextBox so the property bar shows them; leaving a property box writes the edited
 * values back to that control. A screen position is the form coordinate times scaleValue minus the
 * panel's scroll offset. doZoomScreen rescales from the previous scale to the current one, and
 * UpdateFormData reverses the mapping to rebuild the form's item list.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using Talmevik.Common;
using System.ComponentModel;

namespace CalriTia.ReprintedForm
{
    public partial class FormDesignerCtrl : UserControl
    {
        #region private variable
        /// <summary>
        /// Wires each added text box so it can be picked and moved, and raises
        /// OnSelectedControlChanged when the selection moves to another control.
        /// </summary>
        private PickBox _pb;
        private PictureBox _pictureBox;
        /// <summary>
        /// Bound to the property bar through bindingSource_tb; it holds the selected control's
        /// Name, Left and Top while the user edits them.
        /// </summary>
        private SelectedTextBox _selectedItem;
        /// <summary>
        /// Offsets added to the background picture box's location, so it sits 18 pixels left of and
        /// 20 pixels above the panel origin, minus the current scroll.
        /// </summary>
        private int adjustWidth;
        private int adjustHeight;
        private IPrintForm _form = null;
        #endregion

        public FormDesignerCtrl()
        {
            InitializeComponent();

            pnDraw.BackgroundImageLayout = ImageLayout.Center;

            _pb = new PickBox();
            _pb.OnSelectedControlChanged += new EventHandler(_pb_OnSelectedControlChanged);
            adjustWidth = -18;
            adjustHeight = -20;
            _pictureBox = new PictureBox();
            _pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            pnDraw.Controls.Add(_pictureBox);
            _pictureBox.Location = new Point(adjustWidth, adjustHeight);
            _pictureBox.BringToFront();
            _selectedItem = new SelectedTextBox();
            // Replaces the type-only DataSource set by the designer with a live instance, so the
            // Name, Left and Top boxes edit this object.
            bindingSource_tb.DataSource = _selectedItem;
            panel_tbProperties.Width = this.Width;
        }

        #region SizeChanged Event

        //pnDraw가 폼에 가로 또는 세로사이즈가 빠듯하면 pnDraw의 scroll이 생긴다.
        private void FormDesignerCtrl_SizeChanged(object sender, EventArgs e)
        {
            // Layout depends on the form's size, so nothing is placed until PrintForm is assigned.
            if (_form == null)
                return;

            int panelMargin = 5; //PnDraw와 그 부모 패널간의 여백, 버튼이 가까이 있으니 조금 작게
            int pictureBoxMargin = 16;

            int top = panel_tbProperties.Height + panelMargin; //위쪽에서 부터 패널이 그려지는 Y좌표
            int left = panelMargin; //왼쪽에서 부터 패널이 그려지는 X좌표
            // Needed size is the form plus margins on both sides plus picture room: a 600-wide
            // form gives 600 + 10 + 16 = 626.
            int width = _form.Width + 2 * panelMargin + pictureBoxMargin;
            int height = _form.Height + 2 * panelMargin + pictureBoxMargin;

            Size maxClientSize = new Size(ClientSize.Width - left, ClientSize.Height - top - panel_tbProperties.Height); //폼의 남아있는 그릴수 있는 Size

            //pnDraw의 크기가 폼에서 남아 있는 그릴 수 있는 Size보다 작으면 pnDraw를 넓히고
            //그렇지 않고 부모에 비해 pnDraw가 크면 작게 한다.
            //이런 처리로 pnDraw의 크기의 여유가 있으면 pnDraw를 가운데로 정렬 할 수 있다.
            if (maxClientSize.Width > width)
                left = (maxClientSize.Width - width) / 2;
            else
                width = maxClientSize.Width - 2 * panelMargin;

            // When there is room, the panel is centred. For example, 400 available and 300 needed
            // gives an offset of 50 below the property bar.
            if (maxClientSize.Height > height)
                top += (maxClientSize.Height - height) / 2;
            else
                height = maxClientSize.Height - 2 * panelMargin;

            // When the panel is smaller than the form, AutoScrollMinSize makes pnDraw show scroll
            // bars so the whole form can be reached.
            pnDraw.SetBounds(left, top, width, height, BoundsSpecified.All);
            pnDraw.AutoScrollMinSize = new Size(_form.Width, _form.Height);
        }
        #endregion

        #region private method
        private void _pb_OnSelectedControlChanged(object sender, EventArgs e)
        {
            Control selected = _pb.SelectedControl;
            // With no selection the property boxes keep their previous values.
            if (selected == null)
                return;

            // Writing to the bound object, then resetting bindingSource_tb, refreshes the property
            // text boxes (Mono's currency manager pushes nothing on an item change alone).
            _selectedItem.Name = selected.Name;
            _selectedItem.Left = selected.Left;
            _selectedItem.Top = selected.Top;
            bindingSource_tb.ResetBindings(false);
        }

        #region control manage
        private void AddTextBox(string name, string text, Font font, Point location, Size size)
        {
            TextBox txt = new TextBox();
            txt.Multiline = true;
            txt.BackColor = System.Drawing.Color.LightCyan;
            txt.Text = text;
            txt.Font = font;
            txt.Name = name;
            txt.Size = size;
            txt.Location = location;

            pnDraw.Controls.Add(txt);
            // Without wiring, the new box could not be selected or dragged.
            _pb.WireControl(txt);
        }

        /// <summary>
        /// 화면 출력
        /// </summary>
        private void LoadForm(IPrintForm form)
        {
            // Text boxes go through DeleteControl so PickBox drops them before they are disposed;
            // Clear then removes anything else, including the picture boxes.
            foreach (TextBox t in pnDraw.Controls.OfType<TextBox>().ToList()) DeleteControl(t);
            pnDraw.Controls.Clear();
            // Each item is scaled, then shifted by the current scroll: at scale 2 with horizontal
            // scroll 30, an item at Left 40 lands at x = 50.
            foreach (PrintFormItem item in form.Items)
                AddTextBox(item.Name, item.Text, _form.Font, new Point((int)(item.Left * scaleValue - pnDraw.HorizontalScroll.Value), (int)(item.Top * scaleValue - pnDraw.VerticalScroll.Value)), new Size((int)(item.Width * scaleValue), (int)(item.Height * scaleValue))); //스케일값 적용

            // Added after the text boxes so it ends up at the back of the z-order, under every
            // text box.
            pnDraw.Controls.Add(pictureBox_medicalForm);
            pictureBox_medicalForm.Location = new Point(-pnDraw.HorizontalScroll.Value + adjustWidth, -pnDraw.VerticalScroll.Value + adjustHeight);
            ToggleBackgroundImage(form);
        }

        private void ToggleBackgroundImage(IPrintForm form)
        {
            pnDraw.BackgroundImageLayout = ImageLayout.Center;

            // When the background is shown but the form has no image or a zero size, the picture
            // box keeps its previous image and visibility.
            if (!form.HideBackground)
            {
                if (_form.Image != null && _form.Width > 0 && _form.Height > 0)
                {
                    Graphics g = this.CreateGraphics();

                    // The DPI of this control's Graphics turns form units into pixels, and the
                    // result is then multiplied by scaleValue.
                    int width = InchToPixcel(_form.Width, g.DpiX);
                    int height = InchToPixcel(_form.Height, g.DpiY);
                    Image img = new Bitmap(_form.Image, new Size((int)(width * scaleValue), (int)(height * scaleValue))); //스케일 값 적용

                    g.Dispose();

                    // The old bitmap is disposed before it is replaced, because each call creates
                    // a new one.
                    if (pictureBox_medicalForm.Image != null)
                        pictureBox_medicalForm.Image.Dispose();
                    pictureBox_medicalForm.Image = img;
                    pictureBox_medicalForm.Visible = true;
                }
            }
            else
            {
                pnDraw.BackgroundImage = null;
                pictureBox_medicalForm.Visible = false;
            }
        }

        public void DeleteControl(Control ctrl)
        {
            // Unwiring comes first so PickBox stops handling the control before it is removed and
            // disposed.
            _pb.UnwireControl(ctrl);
            pnDraw.Controls.Remove(ctrl);
            ctrl.Dispose();
        }

        #endregion

        #endregion

        #region event method
        /// <summary>
        /// 버튼 클릭 이벤트
        /// </summary>
        private void btAdd_Click(object sender, EventArgs e)
        {
            bool isName = false; // 이름 중복체크

            foreach (var ctrl in pnDraw.Controls.OfType<TextBox>().ToList())
            {
                // Compares every text box against the name held in the bound object.
                if (ctrl.Name == _selectedItem.Name)
                    isName = true;
            }
            TextBox txt = new TextBox();
            if (!isName)
                txt.Name = textBox_tbName.Text;

            txt.Multiline = true;
            txt.BackColor = System.Drawing.Color.LightCyan;
            txt.Width = 100;
            txt.Height = 25;
            // New boxes always start at (10, 10) relative to the visible area, whatever the scroll
            // position.
            txt.Location = new System.Drawing.Point(10, 10); //list상단에 생성

            pnDraw.Controls.Add(txt);
            _pb.WireControl(txt);

            //주의: pictureBox 는 항상 최하단 이어야 하므로, pictureBox 의 생성 순서 조정이 필요
            pnDraw.Controls.Remove(pictureBox_medicalForm);
            pnDraw.Controls.Add(pictureBox_medicalForm);
            pictureBox_medicalForm.Location = new System.Drawing.Point(-pnDraw.HorizontalScroll.Value + adjustWidth, -pnDraw.VerticalScroll.Value + adjustHeight);
        }

        private void btDelete_Click(object sender, EventArgs e)
        {
            // Does the same steps as DeleteControl on the current selection; with nothing selected
            // the click does nothing.
            Control selected = _pb.SelectedControl;
            if (selected != null)
            {
                _pb.UnwireControl(selected);
                pnDraw.Controls.Remove(selected);
                selected.Dispose();
            }
        }

        private void pnDraw_Scroll(object sender, ScrollEventArgs e)
        {
        }

        private void button_deleteAll_Click(object sender, EventArgs e)
        {
            // Same clearing as LoadForm, with the background picture box put back at the bottom
            // and realigned to the scroll position.
            foreach (TextBox t in pnDraw.Controls.OfType<TextBox>().ToList()) DeleteControl(t);
            pnDraw.Controls.Clear();
            pnDraw.Controls.Add(pictureBox_medicalForm);
            pictureBox_medicalForm.Location = new System.Drawing.Point(-pnDraw.HorizontalScroll.Value + adjustWidth, -pnDraw.VerticalScroll.Value + adjustHeight);
        }

        /// <summary>
        /// 화면 배율 적용
        /// </summary>
        public void doZoomScreen()
        {
            var txtTemp = pnDraw.Controls.OfType<TextBox>().ToList();
            if (txtTemp.Count > 0)
            {
                foreach (var item in txtTemp)
                {
                    // The scroll offset is removed, the previous scale is divided out and the new
                    // one applied: X 50, no scroll, scale 1 to 2 gives 100.
                    int tempPntX = (int)(((item.Location.X + pnDraw.HorizontalScroll.Value) * (1 / _preScaleValue)) * scaleValue - pnDraw.HorizontalScroll.Value);
                    int tempPntY = (int)(((item.Location.Y + pnDraw.VerticalScroll.Value) * (1 / _preScaleValue)) * scaleValue - pnDraw.VerticalScroll.Value);

                    item.Location = new Point(tempPntX, tempPntY);
                    item.Width = (int)(item.Width * scaleValue / _preScaleValue);
                    item.Height = (int)(item.Height * scaleValue / _preScaleValue);
                    // Font size follows the same ratio, so text grows and shrinks with its box.
                    item.Font = new System.Drawing.Font(item.Font.FontFamily, item.Font.Size * scaleValue / _preScaleValue);
                }
            }
            // The background is rebuilt at the new scale as well.
            if (_form != null)
                ToggleBackgroundImage(_form);
        }
        #endregion

        #region Public Method
        public int InchToPixcel(int inchValue, float dpi)
        {
            // Multiplies by dpi and divides by 100, truncating: 850 at 96 dpi gives 816.
            return (int)(inchValue * dpi / 100);
        }
        #endregion

        private void textBox_tbName_Leave(object sender, EventArgs e)
        {
            Control selected = _pb.SelectedControl;
            if (selected == null)
                return;

            // The OnPropertyChanged binding has already pushed the typed name into _selectedItem,
            // so only the control needs updating here.
            selected.Name = _selectedItem.Name;
        }

        private void textBox_tbX_Leave(object sender, EventArgs e)
        {
            ChangeTextBoxLocation();
        }

        #region 이동
        private void ChangeTextBoxLocation()
        {
            Control selected = _pb.SelectedControl;
            if (selected == null)
                return;

            // Both coordinates are applied whichever box was left, using the values the bindings
            // last parsed.
            selected.Left = _selectedItem.Left;
            selected.Top = _selectedItem.Top;
        }

        private void textBox_tbY_Leave(object sender, EventArgs e)
        {
            ChangeTextBoxLocation();
        }
        #endregion

        #region property, event

        #region property
        public IPrintForm PrintForm
        {
            get { return _form; }
            set
            {
                // The old form's handler is removed first so one form never notifies two controls.
                if (_form != null)
                    _form.PropertyChanged -= _form_PropertyChanged;

                if (value != null)
                {
                    _form = value;
                    // Called after _form is assigned, because the layout code returns early while
                    // _form is null.
                    FormDesignerCtrl_SizeChanged(this, EventArgs.Empty); //위치가 중앙으로 가도록 resize시키기
                    LoadForm(_form);
                    _form.PropertyChanged += _form_PropertyChanged;
                }
            }
        }

        private float _scaleValue = 1;
        private float _preScaleValue = 1;
        //화면 배율
        public float scaleValue
        {
            get { return _scaleValue; }
            set
            {
                // Each set records the old value, so doZoomScreen rescales by new / previous;
                // setting twice before zooming loses the middle value.
                _preScaleValue = _scaleValue;
                _scaleValue = value;
            }
        }
        #endregion

        private void _form_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Font changes are ignored; a size-related change re-runs the panel layout, and
            // HideBackground shows or hides the image.
            if (e.PropertyName == "Font") { }
            else if (e.PropertyName == "PaperSize" || e.PropertyName == "Landscape" || e.PropertyName == "Width" || e.PropertyName == "Height")
            {
                FormDesignerCtrl_SizeChanged(this, EventArgs.Empty);
            }
            else if (e.PropertyName == "HideBackground")
                ToggleBackgroundImage(_form);
        }

        public void UpdateFormData()
        {
            if (_form == null)
                return;

            List<PrintFormItem> items = new List<PrintFormItem>(); //pnDraw의 textbox 속성값을 _form.Items에 입력 하기 위한 임시 변수
            foreach (var textbox in pnDraw.Controls.OfType<TextBox>().ToList())
            {
                PrintFormItem temp = new PrintFormItem();
                temp.Name = textbox.Name;
                temp.Text = textbox.Text;
                // Reverses the screen mapping: Left 90 with scroll 30 at scale 1.5 gives (90 + 30)
                // / 1.5 = 80.
                temp.Left = (int)(((textbox.Left + pnDraw.HorizontalScroll.Value) * (1 / scaleValue)));
                temp.Top = (int)(((textbox.Top + pnDraw.VerticalScroll.Value) * (1 / scaleValue)));
                // Width and Height are divided by the scale like Left and Top.
                temp.Width = (int)(textbox.Width / scaleValue);
                temp.Height = (int)(textbox.Height / scaleValue);
                items.Add(temp);
            }

            // The whole list is replaced, so items removed on screen disappear from the form too.
            _form.Items = items;
        }
        #endregion
    }
}
