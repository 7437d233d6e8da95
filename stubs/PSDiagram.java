// Stand-in for PS Diagram (psdiagram.jar): prints the arguments it was started with.
public class PSDiagram
{
    public static void main(String[] args)
    {
        System.out.println("PS Diagram started with " + args.length + " arguments: " + String.join(" | ", args));
    }
}
