/*
 * Draws a rotating circle of a given radius with a LineRenderer and lays it onto the terrain.
 * Setup either follows an entity's field-of-influence center, follows the entity's transform
 * position, or uses a fixed center. Each position change samples terrain heights at a few points
 * on the circumference. Each Tick spins the circle and re-interpolates every vertex height from
 * those samples. Initialize must run before any Setup, because it allocates the height array and
 * the angle steps. The current center is published through FieldOfInfluencePosition.
 */
using UserInterface;
using Framework.Services;
using Service.Terrain;
using UnityEngine;
using Service.Data;
using GentlyUI;

public class FieldOfInfluenceRenderer : UIBaseEZ2, IUITickable
{
    [InjectService]
    private IDataService dataService;
    [InjectService]
    private ITerrainService terrainService;

    [Tooltip("Defines how many points should be used to draw the circle.")]
    [SerializeField]
    private int resolution = 25;
    [SerializeField]
    private int heightDetectionPoints = 4;

    [SerializeField]
    private LineRenderer lineRenderer;

    [Space]
    [SerializeField]
    private float rotationSpeed = 25f;

    /// <summary>
    /// Is null when the circle has a fixed center or is hidden, and is used to skip a repeated
    /// Setup and to match Hide(entity).
    /// </summary>
    private int? currentEntity;
    private float currentRadius;
    private float currentRotation;

    private IUnsubscribable foiSubscription;
    private ObservableData<Vector3> fieldOfInfluencePosition;
    /// <summary>
    /// A new observable replaces this one on every Setup and it is nulled on Hide, so listeners
    /// must read it again after each Setup.
    /// </summary>
    public ObservableData<Vector3> FieldOfInfluencePosition => fieldOfInfluencePosition;

    private float[] detectedHeights;

    public override void Initialize()
    {
        base.Initialize();

        Framework.Core.GetInstance().InjectServicesFor(this);

        lineRenderer.loop = true;

        // Sized once here, so changing heightDetectionPoints after Initialize would leave
        // SetHeights indexing an array of the old size.
        detectedHeights = new float[heightDetectionPoints];

        // With the defaults, vertices are 360/25 = 14.4 degrees apart and height samples are 360/4
        // = 90 degrees apart.
        rotationStepPoints = CircleDegree / resolution;
        rotationStepHeights = CircleDegree / heightDetectionPoints;
    }

    public void Setup(int entity, Components.FieldOfInfluenceComponent fieldOfInfluenceComponent)
    {
        // Repeating a Setup for the entity already shown keeps the existing subscription and
        // circle.
        if (currentEntity.HasValue && currentEntity.Value == entity)
        {
            return;
        }

        OnSetup();

        currentEntity = entity;

        DrawCircle(lineRenderer, resolution, fieldOfInfluenceComponent.radius);
        currentRadius = fieldOfInfluenceComponent.radius;

        // Fires at once when the component already exists. Both the create and the change
        // callbacks move the circle to the component's center, and removal has no handler.
        foiSubscription = dataService.SubscribeToComponent<Components.FieldOfInfluenceComponent>(this, entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent, (_entity, _fieldOfInfluenceComponent) =>
        {
            UpdatePosition(_fieldOfInfluenceComponent.center);
        }, (_entity, _fieldOfInfluenceComponent) =>
        {
            UpdatePosition(_fieldOfInfluenceComponent.center);
        }, null);
    }

    public void Setup(int entity, Components.TransformComponent transformComponent, Components.FieldOfInfluenceComponent fieldOfInfluenceComponent)
    {
        if (currentEntity.HasValue && currentEntity.Value == entity)
        {
            return;
        }

        OnSetup();

        currentEntity = entity;

        DrawCircle(lineRenderer, resolution, fieldOfInfluenceComponent.radius);
        currentRadius = fieldOfInfluenceComponent.radius;

        foiSubscription = dataService.SubscribeToComponent<Components.TransformComponent>(this, entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent, (_entity, _transformComponent) =>
        {
            UpdatePosition(_transformComponent._position);
        }, (_entity, _transformComponent) =>
        {
            UpdatePosition(_transformComponent._position);
        }, null);
    }

    public void Setup(Vector3 center, float radius)
    {
        // Cleared so that a later entity Setup is not skipped as a repeat, and so Hide(entity) no
        // longer matches.
        currentEntity = null;

        OnSetup();

        DrawCircle(lineRenderer, resolution, radius);
        currentRadius = radius;

        UpdatePosition(center);
    }

    private void OnSetup()
    {
        // Drops the previous entity's subscription first, so only one entity drives the position
        // at a time.
        RemoveListeners();

        gameObject.SetActive(true);

        fieldOfInfluencePosition = new ObservableData<Vector3>();
    }

    public void UpdatePosition(Vector3 worldPosition)
    {
        transform.position = worldPosition;

        // Is null after Hide, so in that case the circle moves without publishing.
        if (fieldOfInfluencePosition != null)
        {
            fieldOfInfluencePosition.Value = worldPosition;
        }

        UpdateHeights();
    }

    public void Tick(float unscaledDeltaTime)
    {
        // Advances by rotationSpeed degrees per second of unscaled time, for example 25 degrees
        // per second, so the spin ignores time scale.
        currentRotation += Time.unscaledDeltaTime * rotationSpeed % CircleDegree;
        lineRenderer.transform.localRotation = Quaternion.Euler(0, 0, currentRotation);
        // Heights are recomputed every frame because rotation moves each vertex across different
        // terrain samples.
        SetHeights();
    }

    private const float CircleDegree = 360f;

    private int currentHeightIndex;
    private int nextHeightIndex;
    private float lerpValue;
    private float lerpedHeight;
    private float rotationStepPoints;
    private float rotationStepHeights;
    private float pointRotationOffset;
    private float rotatedLerpFactor;

    private void UpdateHeights()
    {
        for (int i = 0; i < heightDetectionPoints; i++)
        {
            // Sample i sits at angle (n-i)/n of a full turn. With n = 4 that gives 360 (the same
            // as 0), 270, 180 and 90 degrees.
            circumferenceProgress = (float)(heightDetectionPoints - i) / heightDetectionPoints;

            currentRadian = circumferenceProgress * 2 * Mathf.PI;

            xScaled = Mathf.Cos(currentRadian);
            yScaled = Mathf.Sin(currentRadian);

            x = xScaled * currentRadius;
            y = yScaled * currentRadius;

            // Uses the transform's x and z plus the circle offset, so samples are taken in the
            // world XZ plane around the center.
            Vector2 pos = new Vector2(transform.position.x + x, transform.position.z + y);

            detectedHeights[i] = terrainService.GetHeight(pos);
        }

        SetHeights();
    }

    private float circumferenceProgress;
    private float currentRadian;
    private float xScaled;
    private float yScaled;
    private float x;
    private float y;
    private Vector3 position;

    private void SetHeights()
    {
        for (int i = 0; i < resolution; i++)
        {
            pointRotationOffset = rotationStepPoints * i;
            // Gives the vertex's rotated angle as a fraction of a turn. At vertex 5 (72 degrees)
            // with a rotation of 30, this is 102/360, about 0.283.
            rotatedLerpFactor = ((CircleDegree + pointRotationOffset) + currentRotation) % CircleDegree / CircleDegree;

            // Continuing the example with 4 samples, floor(4 x 0.283) gives 1 for the current
            // index, and the next index is 2, which wraps to 0 after the last sample.
            currentHeightIndex = Mathf.FloorToInt(heightDetectionPoints * rotatedLerpFactor) % heightDetectionPoints;
            nextHeightIndex = (currentHeightIndex + 1) % heightDetectionPoints;

            // Gives the vertex's position between the two sample angles. Here InverseLerp(0.25,
            // 0.5, 0.283) is about 0.13, which is used to blend heights 1 and 2.
            lerpValue = Mathf.InverseLerp(
                rotationStepHeights * currentHeightIndex / CircleDegree,
                rotationStepHeights * (currentHeightIndex + 1) / CircleDegree,
                rotatedLerpFactor);
            lerpedHeight = Mathf.Lerp(detectedHeights[currentHeightIndex], detectedHeights[nextHeightIndex], lerpValue);

            // Reads back the XY written by DrawCircle so that only z changes.
            position = lineRenderer.GetPosition(i);
            // Stores the terrain height relative to the circle's own world height in the vertex's
            // local z.
            position.z = lerpedHeight - transform.position.y;
            
            lineRenderer.SetPosition(i, position);
        }
    }
    
    /// <summary>
    /// Places vertex i at angle i/resolution of a full turn in the local XY plane with z set to 0;
    /// the line closes because loop is set. Texture scale follows the radius, for example 5 for a
    /// radius of 5.
    /// </summary>
    public static void DrawCircle(LineRenderer lineRenderer, int resolution, float radius)
    {
        lineRenderer.positionCount = resolution;

        float circumferenceProgress;
        float x, y;
        float currentRadian;
        float xScaled, yScaled;
        for (int i = 0; i < resolution; i++)
        {
            circumferenceProgress = (float)i / resolution;

            currentRadian = circumferenceProgress * 2 * Mathf.PI;

            xScaled = Mathf.Cos(currentRadian);
            yScaled = Mathf.Sin(currentRadian);

            x = xScaled * radius;
            y = yScaled * radius;

            Vector3 currentPosition = new Vector3(x, y, 0);

            lineRenderer.SetPosition(i, currentPosition);
        }

        lineRenderer.material.mainTextureScale = Vector2.one * radius;
    }

    public void Hide(int entity)
    {
        // Hides only when the given entity is the one being shown, so stale requests for other
        // entities do nothing.
        if (currentEntity.HasValue && currentEntity == entity)
        {
            Hide();
        }
    }

    public void Hide()
    {
        RemoveListeners();

        currentEntity = null;

        gameObject.SetActive(false);

        // Nulled so that UpdatePosition stops publishing until the next Setup creates a new
        // observable.
        fieldOfInfluencePosition = null;
    }

    private void RemoveListeners()
    {
        if (foiSubscription != null)
        {
            foiSubscription.Unsubscribe();
            foiSubscription = null;
        }
    }
}
