"""Stand-in for Blip (blip.tv): episode pages (data-posts-id and data-episode-title), the player
reply that gives the mediaUrl for a posts id, the search page (episodeResults; with no hits, none)
and the media."""
from html import escape
from server import site, catalogue, reply, media, matching, by_id

VIDEOS = catalogue('blip')
VIDEOS += [
    {'id': '6543210', 'title': 'Space Pirates Episode One', 'description': 'The crew meets.'},
    {'id': '6543211', 'title': 'Space Pirates Episode Two', 'description': 'The crew splits.'},
    {'id': '6543212', 'title': 'Kitchen Nightmares Pilot', 'description': 'A cook show pilot.'},
]


def page_path(v):
    return '/show/%s-%s' % (v['title'].lower().replace(' ', '-'), v['id'])


def find(id):
    return by_id(VIDEOS, id)


@site('blip.tv', 'www.blip.tv')
def blip(req):
    if req.path.startswith('/media/'):
        return media('blip-' + req.path[7:].rsplit('.', 1)[0], 'mp4')
    if req.path == '/players/standard':
        v = find(req.query.get('id'))
        return v and reply('{"mediaUrl":"http://blip.tv/media/%s.mp4"}' % v['id'],
                           'application/json')
    if req.path == '/search':
        links = ''.join('<a href="%s">%s</a>' % (page_path(v), escape(v['title']))
                        for v in matching(VIDEOS, req.query.get('q')))
        return reply('<html><body><a href="/">Blip</a>%s</body></html>'
                     % ('<div id="episodeResults">%s</div>' % links if links else '<p>No results</p>'))
    v = find(req.path.rsplit('-', 1)[-1])
    if v:
        return reply('<html><head><meta name="description" content="%s"></head><body>'
                     '<div data-posts-id="%s" data-episode-title="%s"></div></body></html>'
                     % (escape(v['description']), v['id'], escape(v['title'])))
