// One value per artefact slot on a ship (Ship.ArtefactOnBoard has one entry each).
public enum ArtefactsList
{
    Artefact1,
    Artefact2,
    Artefact3,
    Artefact4
}
