/*
 * Editor-side store for exercise infractions keyed by id, plus a catalogue of infraction ids and
 * descriptions fetched over SOAP. The request uses the configured product, country and language.
 * Init must supply the exercise template before the item methods are used. RequestInfractions
 * fills the catalogue that GetInfractions returns.
 */
using TellaDor;
using TellaDor.Configuration;
using static TellaDor.Exercises;
using TellaDor.Services;
using System;
using System.Collections.Generic;
using TrainingManager;

public class TrainingManagerEditorInfractionsManager : ITrainingManagerEditorItemsManager<TMInfraction, String>
{
    private ExerciseTemplate _exerciseTemplate;
    /// <summary>
    /// Id-to-description catalogue; GetInfractions hands out this same instance, so a later request
    /// changes what callers already hold.
    /// </summary>
    private Dictionary<String, String> infractionsFromSocrates = new Dictionary<String, String>();

    /// <summary>
    /// Cleared when a request starts and set once any reply, even an empty one, has been handled.
    /// </summary>
    public bool InfractionsLoaded { get; private set; }

    public String AddOrModify(TMInfraction item)
    {
        _exerciseTemplate.TrainingManagerExercise.AddInfraction(item);
        return item.Id;
    }

    public Dictionary<String, String> GetInfractions()
    {
        return infractionsFromSocrates;
    }

    public TMInfraction AddOrModify(string id, int points)
    {
        TMInfraction tmInfraction = new TMInfraction(id, points);
        _exerciseTemplate.TrainingManagerExercise.AddInfraction(tmInfraction);
        return tmInfraction;
    }

    public void DeleteItem(string id)
    {
        _exerciseTemplate.TrainingManagerExercise.RemoveInfraction(id);
    }

    public TMInfraction GetItem(string id)
    {
        return _exerciseTemplate.TrainingManagerExercise.GetInfraction(id);
    }

    public void Init(ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    public void SetItem(TMInfraction item)
    {
    }

    public Boolean Unique(String id)
    {
        int count = 0;
        foreach (TMInfraction tmInfraction in _exerciseTemplate.TrainingManagerExercise.Infractions)
        {
            // Ids are compared by their string form.
            if(tmInfraction.Id.ToString() == id.ToString())
            {
                count++;
            }
        }

        return count == 1;
    }

    public int Validate()
    {
        // Los TMInfraction pasados por parámetro deben ser únicos o debe de estar vacíos
        if(ObjectUtil.IsNotNull(_exerciseTemplate.TrainingManagerExercise.Infractions))
        {
            foreach(TMInfraction tmInfraction in _exerciseTemplate.TrainingManagerExercise.Infractions)
            {
                // Returns 12 at the first id not found exactly once.
                if(!Unique(tmInfraction.Id.ToString()))
                {
                    return 12;
                }
            }
        }

        return 0;
    }

    public void RequestInfractions(IConfiguration configuration)
    {
        InfractionsLoaded = false;
        ProductInfractionsRequestMessage infractions = new ProductInfractionsRequestMessage();

        // The product model for the base product and country supplies the software type sent in
        // the request.
        IProductModel product = ProductModelFromFile.Load(configuration.TMBaseProduct, configuration.Country);

        infractions.SoftwareType = product.ProductId;
        infractions.Country = configuration.Country;
        infractions.Languague = configuration.Language;

        var msgString = XMLUtils.ConvertToString(infractions);
        SMKsocratesCOMDLL.socratesSOAP library = new SMKsocratesCOMDLL.socratesSOAP();
        // The SOAP call is synchronous, so the catalogue is updated before this method returns.
        ResponseInfractions(library.sendSOAPMessage(msgString));
    }

    private void ResponseInfractions(string xmlRes)
    {
        InfractionsLoaded = true;
        // A null or empty reply keeps the previous catalogue as it was.
        if(string.IsNullOrEmpty(xmlRes))
        {
            return;
        }
        infractionsFromSocrates.Clear();
        ProductInfractionsResponseMessage infractionsResponse = XMLUtils.ParseMessage<ProductInfractionsResponseMessage>(xmlRes);

        foreach(XMLInfraction infraction in infractionsResponse.infractions)
        {
            // Indexer assignment, so a repeated id keeps its last description instead of throwing.
            infractionsFromSocrates[infraction.Id] = infraction.Description;
        }
    }
}
