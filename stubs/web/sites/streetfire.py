"""Stand-in for streetfire.net, as the StreetFire extension reads it: a video page
(/video/{slug}_{id}.htm) whose player is a YouTube one (http://www.youtube.com/v/{youtube id}&...),
and the search (/videos/?t=...). The extension hands every video to YouTube, so these videos are
in YouTube's catalogue too."""
import html
from server import site, catalogue, reply, matching

VIDEOS = catalogue('streetfire')
VIDEOS += [
    {'id': 'SfDrift0001', 'slug': 'drift-battle-tokyo_63931', 'title': 'Drift Battle in Tokyo',
     'description': 'Two cars side by side through the hairpin.'},
    {'id': 'SfCrash0002', 'slug': 'race-crash-monza_63932', 'title': 'Race Crash at Monza',
     'description': 'A touch at the first chicane ends the race.'},
    {'id': 'SfDrift0003', 'slug': 'drift-school-day_63933', 'title': 'Drift School Day',
     'description': 'Learning to hold a slide on a wet pad.'},
]
catalogue('youtube').extend({k: v[k] for k in ('id', 'title', 'description')} for v in VIDEOS)


def page(v):
    return reply('<html><head><title>%s - StreetFire</title></head><body>\n'
                 '<object width="480" height="385"><param name="movie" value="http://www.youtube.com/v/%s&hl=en&fs=1">'
                 '<embed src="http://www.youtube.com/v/%s&hl=en&fs=1" type="application/x-shockwave-flash"></embed></object>\n'
                 '</body></html>' % (html.escape(v['title']), v['id'], v['id']))


def search(query):
    items = ''.join('<li><a href="/video/%s.htm">%s</a></li>\n' % (v['slug'], html.escape(v['title']))
                    for v in matching(VIDEOS, query))
    return reply('<html><body><ul class="videos">\n%s</ul></body></html>' % items)


@site('streetfire.net', 'www.streetfire.net', 'streetfire.com', 'www.streetfire.com')
def streetfire(req):
    if req.path == '/videos/':
        return search(req.query.get('t'))
    v = next((v for v in VIDEOS if req.path == '/video/%s.htm' % v['slug']), None)
    return page(v) if v else None
