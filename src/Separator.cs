//Used to separate _With mods
public class Separator {

}
