/// <summary>
/// Field-only record of one chat entry's ids, text, image number, creation time text and fade time.
/// </summary>
public class TUser_Chat_Data {
    public int Slave_UId;
    public int Chat_Idx;
    public int Flag;
    public int Chat_Id;
    public int From_UId;
    public int To_UId;
    public string Chat_Text;
    public int Image_No;
    public string Create_DateTime;
    public float Fader_Time;
}
