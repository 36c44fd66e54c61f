/// <summary>
/// Base of every request and reply. Cmd_Id names the service and Job_Id the job, and the JSON carries
/// both to the server and back.
/// </summary>
public class TBase_Cmd
{
    public string Cmd_Id;
    public string Job_Id;

    public TBase_Cmd(string _cmd_id, string _job_id)
    {
        Cmd_Id = _cmd_id;
        Job_Id = _job_id;
    }
}
