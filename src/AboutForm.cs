using System.Drawing; using System; using System.Windows.Forms; using System.Diagnostics;
namespace MyMultiTool{ public class AboutForm:Form{ public AboutForm(){ Text=Localization.Translate("Относно"); ClientSize=new Size(300,320); BackColor=Color.FromArgb(240,240,240); FormBorderStyle=FormBorderStyle.FixedDialog; MaximizeBox=false; MinimizeBox=false; ShowInTaskbar=false; StartPosition=FormStartPosition.CenterParent; try{Icon=Icon.ExtractAssociatedIcon(Application.ExecutablePath);}catch{}
Label licenceLabel=new Label{Text=Localization.Translate("Licence: Freeware!"),Font=new Font("Arial",12,FontStyle.Bold),ForeColor=Color.FromArgb(255,127,0),Size=new Size(300,30),Location=new Point(0,20),TextAlign=ContentAlignment.MiddleCenter}; Label copyrightLabel=new Label{Text=Localization.Translate("Copyright © 2026 | Example Author"),Font=new Font("Arial",10),ForeColor=Color.Blue,Size=new Size(300,30),Location=new Point(0,60),TextAlign=ContentAlignment.MiddleCenter};
// Entering the field clears ActiveControl, so it never keeps focus or a caret; copying goes
// through its context menu instead.
TextBox mail=new TextBox{Text="contact@mail.example",ReadOnly=true,BorderStyle=BorderStyle.None,BackColor=Color.FromArgb(240,240,240),ForeColor=Color.Blue,Font=new Font("Arial",11),Size=new Size(300,20),Location=new Point(0,100),TextAlign=HorizontalAlignment.Center,TabStop=false}; mail.Enter+=(s,e)=>ActiveControl=null;
// The empty-text check matters because Clipboard.SetText throws on an empty or null string.
ContextMenuStrip mailMenu=new ContextMenuStrip(); ToolStripMenuItem copyMailItem=new ToolStripMenuItem(Localization.Translate("Копирай имейл")); copyMailItem.Click+=(s,e)=>{if(!string.IsNullOrEmpty(mail.Text))Clipboard.SetText(mail.Text);}; mailMenu.Items.Add(copyMailItem); mail.ContextMenuStrip=mailMenu; mail.ContextMenu=null;
Controls.Add(licenceLabel); Controls.Add(copyrightLabel); Controls.Add(mail);
// Offsets step by 35 while each link is 25 high, leaving 10-pixel gaps.
AddLink("YouTube","https://www.youtube.com/@ExampleChannel",140); AddLink(Localization.Translate("Почерпи шоколад"),"https://www.paypal.com/paypalme/ExampleDonations",175); AddLink(Localization.Translate("Home Page"),"https://homepage.example",210);
// Left edge 100 plus width 100 centres the button in the 300-pixel client width.
Button closeButton=new Button{Text=Localization.Translate("Затвори"),Location=new Point(100,260),Size=new Size(100,35)}; closeButton.Click+=(s,e)=>Close(); Controls.Add(closeButton);}
/// <summary>
/// UseShellExecute lets the shell open the URL in the default handler; any launch failure is
/// silently swallowed.
/// </summary>
private void AddLink(string text,string url,int y){ Label link=new Label{Text=text,Location=new Point(0,y),Size=new Size(300,25),TextAlign=ContentAlignment.MiddleCenter,ForeColor=Color.Blue,Font=new Font("Arial",10,FontStyle.Bold|FontStyle.Underline),Cursor=Cursors.Hand}; link.Click+=(s,e)=>{try{Process.Start(new ProcessStartInfo(url){UseShellExecute=true});}catch{}}; Controls.Add(link);} } }
